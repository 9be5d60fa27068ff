/*
 * Controls the social connect panel. On start it hides the panel for a returning player who is
 * already logged in. On click it logs in, then hides the panel and the other-service button once
 * login succeeds.
 */
using UnityEngine;
using System.Collections;

public class FBConnect : UIButton
{
	[SerializeField] private GameObject _googleButton;
	
	void Start()
	{
		if( Interface.Instance.NumOfRuns != 1 && FB.IsLoggedIn )
		{
			// Scores are queried and the other button hidden only when the other service is not
			// signed in, or when the last leaderboard loaded was this one or none.
			if( !PlayGameServices.isSignedIn() || Interface.Instance.LastLeaderboardLoaded == "facebook" || Interface.Instance.LastLeaderboardLoaded == "none" )
			{
				SocialMediaManager.Instance.FBQueryScores();
				_googleButton.SetActive( false );
			}
			
			transform.parent.gameObject.SetActive( false );
		}
	}
	
	public override void ClickEvent()
	{
		Interface.Instance.LastLeaderboardLoaded = "facebook";
		UpsightManager.CustomEvent( "Begin_Connect_Button", "Social_Media", null, "Facebook", "Login" );
		
		SocialMediaManager.Instance.FBLogin( "basic_info,publish_actions", true );
		StartCoroutine( WaitForLogin() );
	}
	
	IEnumerator WaitForLogin()
	{
		// Skips one frame before polling focus, so the focus flag is read after the frame in which
		// login was started.
		yield return null;
		
		while( SocialMediaManager.Instance.OtherAppFocus )
		{
			yield return null;
		}
		
		if( FB.IsLoggedIn )
		{
			_googleButton.SetActive( false );
			transform.parent.gameObject.SetActive( false );
		}
	}
}
