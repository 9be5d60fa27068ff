/*
 * Button that logs a replay event, unlocks an achievement, plays the parent's audio source, then
 * plays the last Everyplay recording.
 */
using UnityEngine;

public class Replay : UIButton {

	public override void ClickEvent() {
        FlurryCombo.Instance.LogEvent("watch_everyplay");
        UpsightManager.CustomEvent("Watch_Replay", "Social_Media", null, "Everyplay");
        SocialMediaManager.Instance.UnlockAchievement(Achievement.MilkingYourself);
        transform.parent.audio.Play();
        Everyplay.PlayLastRecording();
	}
}
