/*
 * Opens the all-time global leaderboard when the player is signed in to the games service.
 * Otherwise it starts sign-in and waits, through a coroutine, for the external app to release
 * focus, then shows the leaderboard or logs a cancellation. Press and release swap the sprite to
 * its pressed variant and back.
 */
using UnityEngine;
using System.Collections;

public class GlobalLeaderboardButton : UIButton
{
	tk2dSprite _leaderboardSprite;
	
	void Awake()
	{
		_leaderboardSprite = GetComponent<tk2dSprite>();
	}
	
	public override void ClickEvent()
	{
		if( PlayGameServices.isSignedIn() )
		{
			FlurryCombo.Instance.LogEvent( "Google_View_Global_Leaderboard" );
			UpsightManager.CustomEvent( "View_Global_Leaderboard", "Social_Media", null, "Google" );
			
			SocialMediaManager.Instance.GPGShowLeaderboard( Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime );
		}
		else
		{
			FlurryCombo.Instance.LogEvent( "Google_Login_Begin_Global_Leaderboard" );
			UpsightManager.CustomEvent( "Begin_Global_Leaderboard_Button", "Social_Media", null, "Google", "Login" );
			
			SocialMediaManager.Instance.GPGAuthenticate();
			// The sign-in result is known only after the external app gives focus back, so it is
			// checked in the coroutine.
			StartCoroutine( WaitForAuthentication() );
		}
	}
	
	public override void DownEvent()
	{
		// Every '1' in the sprite name becomes '2' to show the pressed frame. UpEvent reverses the
		// swap.
		string name = _leaderboardSprite.CurrentSprite.name;
		name = name.Replace( '1', '2' );
		_leaderboardSprite.SetSprite( name );
	}
	
	public override void UpEvent()
	{
		string name = _leaderboardSprite.CurrentSprite.name;
		name = name.Replace( '2', '1' );
		_leaderboardSprite.SetSprite( name );
	}
	
	IEnumerator WaitForAuthentication()
	{
		// Waits frame by frame while another app has focus. The sign-in check then repeats the
		// signed-in path or logs a cancel.
		while( SocialMediaManager.Instance.OtherAppFocus )
		{
			yield return null;
		}
				
		if( PlayGameServices.isSignedIn() )
		{
			FlurryCombo.Instance.LogEvent( "Google_View_Global_Leaderboard" );
			UpsightManager.CustomEvent( "View_Global_Leaderboard", "Social_Media", null, "Google" );
			
			SocialMediaManager.Instance.GPGShowLeaderboard( Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime );
		}
		else
		{
			FlurryCombo.Instance.LogEvent( "Google_Login_Cancelled" );
			UpsightManager.CustomEvent( "Cancelled", "Social_Media", null, "Google", "Login" );
		}	
	}
}
