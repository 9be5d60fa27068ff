using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FBGoogleLeaderboard : SocialLeaderboard 
{
	public static FBGoogleLeaderboard Instance;
	
	//This is if we do a bad back and forth switch with the Facebook and Android leaderboards
	//It will show the last set of frenemies very briefly when the leaderboard shows up.
	private static List<Frenemy> _sFrenemies = new List<Frenemy>();
	
	public override void Awake()
	{
		base.Awake ();
		
		if (Instance != null && Instance != this)
		{
			Destroy (gameObject);
			return;
		}
		else
		{
			Instance = this;
			if (_sFrenemies.Count > 0)
			{
				RefreshFrenemies (new List<Frenemy>(_sFrenemies));
			}
		}
	}
	
	public override void ClickEvent ()
	{
		Interface.Instance.LastLeaderboardLoaded = "google";
		
		#if UNITY_ANDROID
		if (PlayGameServices.isSignedIn())
		{
			FlurryCombo.Instance.LogEvent("Leaderboard_Switch_To_Google");
			UpsightManager.CustomEvent("Leaderboard_Switch_To", "Social_Media", null, "Google");
			base.ClickEvent();
			SocialMediaManager.Instance.GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime);
		}
		else
		{
			FlurryCombo.Instance.LogEvent("Google_Login_Begin_Leaderboard_Button");
			UpsightManager.CustomEvent("Begin_Leaderboard_Button", "Social_Media", null, "Google", "Login");
			SocialMediaManager.Instance.GPGAuthenticate();
			StartCoroutine(WaitForAuthentication());
		}
		#endif
	}
	
	#if UNITY_ANDROID
	private IEnumerator WaitForAuthentication ()
	{
		SocialMediaManager.Instance.StartOtherAppFocus();
		while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
		if (PlayGameServices.isSignedIn())
		{
			SocialMediaManager.Instance.GPGLoadLeaderboardScores(Leaderboard.GPGTopMountainGoats, GPGLeaderboardTimeScope.AllTime);
			base.ClickEvent();
		}
		else
		{
			FlurryCombo.Instance.LogEvent("Google_Login_Cancelled");
			UpsightManager.CustomEvent("Cancelled", "Social_Media", null, "Google", "Login");
		}
	}
	#endif
	
	public override void RefreshFrenemies (List<Frenemy> frenemies)
	{
		if (frenemies.Count >= 10)
		{
			SocialMediaManager.Instance.UnlockAchievement(Achievement.SocialGoat, true);
		}
		
		base.RefreshFrenemies (frenemies);
		
		_sFrenemies.Clear();
		foreach (Frenemy x in frenemies)
		{
			_sFrenemies.Add(x);
		}
	}
}
