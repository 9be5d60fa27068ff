using UnityEngine;
using System.Collections;

public class GoogleLogin : UIButton 
{
	[SerializeField] private GameObject _facebookButton;
	
	private void Awake ()
	{
	}
	
	private void Start ()
	{
		
		#if UNITY_ANDROID
		if (PlayGameServices.isSignedIn())
		{
			if (Interface.Instance.NumOfRuns != 1)
			{
				if (!FB.IsLoggedIn || 
				    Interface.Instance.LastLeaderboardLoaded == "google" || 
				    Interface.Instance.LastLeaderboardLoaded == "none")
				{
					SocialMediaManager.Instance.GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime);
					_facebookButton.SetActive(false);
				}
			}
			transform.parent.gameObject.SetActive (false);
		}
		#endif
	}

	
	public override void ClickEvent ()
	{
		Interface.Instance.LastLeaderboardLoaded = "google";
		FlurryCombo.Instance.LogEvent("Google_Begin_Sign_In_Button");
		UpsightManager.CustomEvent("Begin_Sign_In_Button", "Social_Media", null, "Google", "Login");
		SocialMediaManager.Instance.GPGAuthenticate();
		StartCoroutine(WaitForAuthentication());
	}

	private IEnumerator WaitForAuthentication ()
	{
		SocialMediaManager.Instance.StartOtherAppFocus();
		while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
		if (PlayGameServices.isSignedIn())
		{
			_facebookButton.SetActive (false);
			transform.parent.gameObject.SetActive (false);
		}
		else
		{
			FlurryCombo.Instance.LogEvent("Google_Login_Cancelled");
			UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Google", "Login");
		}
	}
}
