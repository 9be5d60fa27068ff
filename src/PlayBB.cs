/*
 * Button that logs a visit event to Flurry and Upsight, unlocks the LocalGoatHero achievement,
 * then opens an external link.
 */
using UnityEngine;

public class PlayBB : UIButton {

	public override void ClickEvent() {
        FlurryCombo.Instance.LogEvent("visit_BBG");
        UpsightManager.CustomEvent("Visit_BBU", "External_Links");
        
        SocialMediaManager.Instance.UnlockAchievement(Achievement.LocalGoatHero);
        Application.OpenURL("https://control.kochava.com/v1/cpi/click?campaign_id" +
                            "=KOCHAVA_CAMPAIGN_ID_PLACEHOLDER&session_id=%" +
                            "25click_id%25&site_id=1");
	}
}
