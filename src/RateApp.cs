/*
 * Plays the click sound and opens the store review page. It saves a flag that the player chose to
 * rate, then hides this button's renderer.
 */
using UnityEngine;

public class RateApp : UIButton
{
	public override void ClickEvent()
	{
		audio.Play();
		
		FlurryCombo.Instance.LogEvent( "Visit_AppStore_Page" );
		UpsightManager.CustomEvent( "Visit_AppStore_Page", "External_Links" );
		
		EtceteraAndroid.openReviewPageInPlayStore( false );
		
		PlayerPrefs.SetInt( "ClickedRate", 1 );
		// Saved at once so the flag persists even if the app is left for the store.
		PlayerPrefs.Save();
		
		renderer.enabled = false;
	}
}
