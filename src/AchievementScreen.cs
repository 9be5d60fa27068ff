/*
 * Opens the achievements screen when the player is signed in to the games service. Otherwise it
 * starts sign-in and runs a coroutine that waits for the external app to give up focus, then
 * either opens achievements or logs a cancellation. Press and release swap the button between its
 * normal and pressed sprites.
 */
using UnityEngine;
using System.Collections;

public class AchievementScreen : UIButton
{
	tk2dSprite _achievementSprite;
	
	int percentComplete
	{
		get { return PlayerPrefs.GetInt( SocialMediaManager.Instance.UserID + "achievementPercentComplete", 0); }
		set { PlayerPrefs.SetInt( SocialMediaManager.Instance.UserID + "achievementPercentComplete", value ); }
	}
	
	void Awake()
	{
		_achievementSprite = GetComponent<tk2dSprite>();
	}
	
	public override void ClickEvent()
	{
		
		if( PlayGameServices.isSignedIn() )
		{
			FlurryCombo.Instance.LogEvent( "Google_View_Achievements" );
			UpsightManager.CustomEvent( "View_Achievements", "Social_Media", null, "Google" );
			
			SocialMediaManager.Instance.GPGShowAchievements();
		}
		else
		{
			FlurryCombo.Instance.LogEvent( "Google_Login_Begin_Achievement_Button" );
			UpsightManager.CustomEvent( "Begin_Achievement_Button", "Social_Media", null, "Google", "Login" );
			
			SocialMediaManager.Instance.GPGAuthenticate();
			// Sign-in happens outside the game, so the result is checked only after focus comes
			// back, in WaitForAuthentication.
			StartCoroutine( WaitForAuthentication() );
		}
	}
	
	public override void DownEvent()
	{
		// The pressed look comes from the sprite name: every '1' becomes '2', so a name ending in
		// 01 becomes 02. UpEvent turns it back.
		string name = _achievementSprite.CurrentSprite.name;
		name = name.Replace( '1', '2' );
		_achievementSprite.SetSprite( name );
	}
	
	public override void UpEvent()
	{
		string name = _achievementSprite.CurrentSprite.name;
		name = name.Replace( '2', '1' );
		_achievementSprite.SetSprite( name );
	}
	
	IEnumerator WaitForAuthentication()
	{
		// Polls once per frame while another app holds focus. If the flag is already clear,
		// sign-in is checked in this same frame.
		while( SocialMediaManager.Instance.OtherAppFocus )
		{
			yield return null;
		}
				
		if( PlayGameServices.isSignedIn() )
		{
			FlurryCombo.Instance.LogEvent( "Google_View_Achievements" );
			UpsightManager.CustomEvent( "View_Achievements", "Social_Media", null, "Google" );
			
			SocialMediaManager.Instance.GPGShowAchievements();
		}
		else
		{
			// Still not signed in after focus returns counts as a cancelled login; nothing is
			// shown.
			FlurryCombo.Instance.LogEvent( "Google_Login_Cancelled" );
			UpsightManager.CustomEvent( "Cancelled", "Social_Media", null, "Google", "Login" );
		}	
	}
}
