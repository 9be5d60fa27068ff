using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoogleLeaderboard : SocialLeaderboard 
{
	public static GoogleLeaderboard Instance;
	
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
		Interface.Instance.LastLeaderboardLoaded = "facebook";
		
		#if UNITY_ANDROID
		if (FB.IsLoggedIn)
		{
			FlurryCombo.Instance.LogEvent("Leaderboard_Switch_To_Facebook");
			UpsightManager.CustomEvent("Leaderboard_Switch_To", "Social_Media", null, "Facebook");
			base.ClickEvent();
			SocialMediaManager.Instance.FBQueryScores();
		}
		else
		{
			UpsightManager.CustomEvent("Begin_Leaderboard_Button", "Social_Media", null, "Facebook", "Login");
			SocialMediaManager.Instance.FBLogin("basic_info,publish_actions", true);
			StartCoroutine(WaitForLogin());
		}
		#endif
	}
	
	#if UNITY_ANDROID
	private IEnumerator WaitForLogin ()
	{
		yield return null;
		while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
		if (FB.IsLoggedIn)
		{
			base.ClickEvent();
		}
	}
	#endif
	
	public override void RefreshFrenemies (List<Frenemy> frenemies)
	{
		if (frenemies.Count >= 10)
		{
			SocialMediaManager.Instance.UnlockAchievement(Achievement.GoaterDone, true);
		}
		
		base.RefreshFrenemies (frenemies);
		
		_sFrenemies.Clear();
		foreach (Frenemy x in frenemies)
		{
			_sFrenemies.Add(x);
		}
	}
}
