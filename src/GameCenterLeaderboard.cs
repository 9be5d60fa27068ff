/*
 * Handles a leaderboard button that switches the shown board to FB friends' scores, logging in
 * first when needed. A static copy of the last friend list outlives the object, so a new instance
 * repopulates at once in Awake. Any duplicate instance destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCenterLeaderboard : SocialLeaderboard 
{
	public static GameCenterLeaderboard Instance;
	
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
				// Passes a copy because RefreshFrenemies clears _sFrenemies before refilling it
				// from its argument. Passing the static list itself would leave it empty.
				RefreshFrenemies (new List<Frenemy>(_sFrenemies));
			}
		}
	}
	
	public override void ClickEvent ()
	{
		Interface.Instance.LastLeaderboardLoaded = "facebook";
		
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
	}
	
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
	
	public override void RefreshFrenemies (List<Frenemy> frenemies)
	{
		// Ten or more entries unlock the achievement. The same list is then shown by the base
		// class and copied into the static cache.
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
