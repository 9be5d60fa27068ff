/*
 * Button that logs a featured-songs event to Flurry and Upsight, then opens an external link.
 */
using UnityEngine;

public class JacksItunesLink : UIButton {
    [SerializeField]
    private GameObject _jjBtn;

    public override void ClickEvent() {
        FlurryCombo.Instance.LogEvent("Featured_Artist_Songs");
        UpsightManager.CustomEvent("Featured_Artist_Songs", "External_Links");
        Application.OpenURL("http://songs.example/link");
    }
}
