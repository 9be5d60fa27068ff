using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

/// <summary>
/// Sign-in, leaderboards, achievements and sharing through Facebook, Google Play Games and
/// Twitter. Kept across scene loads; copies from reloaded scenes are destroyed.
/// </summary>
public class SocialMediaManager : MonoBehaviour
{
	public static SocialMediaManager Instance { get; private set; }

	/// <summary>
	/// True while a login, sign-in, purchase or ad has the screen.
	/// </summary>
	public bool OtherAppFocus { get; set; }
	public string UserID { get; private set; }
	public string DebugMsg { get; set; }
	public bool LeaderboardLoaded { get; set; }
	public Dictionary<string, object> GrantedPermissions { get; private set; }

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		UserID = "";
		DebugMsg = "";
	}

	public void StartOtherAppFocus()
	{
		OtherAppFocus = true;
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			OtherAppFocus = false;
		}
	}

	private static void LogOutcome(string service, string action, string outcome)
	{
		FlurryCombo.Instance.LogEvent(service + "_" + action + "_" + outcome);
		UpsightManager.CustomEvent(outcome, "Social_Media", null, service, action);
	}

	private static string ScoreMessage()
	{
		return "My score: " + Interface.Instance.Score;
	}

	private static byte[] Screenshot()
	{
		return ScreenCapture.CaptureScreenshotAsTexture().EncodeToPNG();
	}

	/// <summary>
	/// Sorts the scores highest first, marks the board as loaded and fills it with the top ten,
	/// one a row.
	/// </summary>
	private void ShowScores(SocialLeaderboard board, List<Frenemy> frenemies)
	{
		frenemies.Sort((a, b) => b.highScore.CompareTo(a.highScore));
		if (frenemies.Count > 10)
		{
			frenemies.RemoveRange(10, frenemies.Count - 10);
		}
		LeaderboardLoaded = true;
		if (board != null)
		{
			board.RefreshFrenemies(frenemies);
		}
	}

	/// <summary>
	/// A finished run's score, for both services' boards.
	/// </summary>
	public void ReportScore(int score)
	{
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.submitScore(Leaderboard.GPGTopMountainGoats.Id, score);
		}
		if (FB.IsLoggedIn)
		{
			FB.PostScore(score);
		}
	}

	#region Facebook
	public void FBLogin(string permissions, bool queryScores)
	{
		StartOtherAppFocus();
		FB.Login(permissions, granted =>
		{
			OtherAppFocus = false;
			if (FB.IsLoggedIn)
			{
				GrantedPermissions = granted;
				UserID = FB.UserId;
				LogOutcome("Facebook", "Login", "Success");
				if (queryScores)
				{
					FBQueryScores();
				}
			}
			else
			{
				LogOutcome("Facebook", "Login", "Cancelled");
			}
		});
	}

	public void FBQueryScores()
	{
		FB.QueryScores(scores =>
		{
			List<Frenemy> frenemies = new List<Frenemy>();
			foreach (FBScore score in scores)
			{
				frenemies.Add(new Frenemy { name = score.Name, highScore = score.Score, isPlayer = score.UserId == FB.UserId });
			}
			ShowScores(FBGoogleLeaderboard.Instance, frenemies);
		});
	}

	public IEnumerator FBPostScreenshot()
	{
		yield return new WaitForEndOfFrame();
		StartOtherAppFocus();
		FB.PostPicture(ScoreMessage(), Screenshot(), posted =>
		{
			OtherAppFocus = false;
			LogOutcome("Facebook", "Share", posted ? "Completed" : "Failed");
		});
	}
	#endregion

	#region Google Play Games
	public void GPGAuthenticate()
	{
		StartOtherAppFocus();
		PlayGameServices.authenticate(signedIn =>
		{
			OtherAppFocus = false;
			if (signedIn)
			{
				UserID = PlayGameServices.PlayerId;
			}
		});
	}

	public void GPGShowLeaderboard(Leaderboard leaderboard, GPGLeaderboardTimeScope scope)
	{
		PlayGameServices.showLeaderboard(leaderboard.Id, scope);
	}

	public void GPGShowAchievements()
	{
		PlayGameServices.showAchievements();
	}

	public void GPGLoadLeaderboardScores(Leaderboard leaderboard, GPGLeaderboardTimeScope scope)
	{
		PlayGameServices.loadScoresForLeaderboard(leaderboard.Id, scope, scores =>
		{
			List<Frenemy> frenemies = new List<Frenemy>();
			foreach (GPGScore score in scores)
			{
				frenemies.Add(new Frenemy { name = score.displayName, highScore = (int)score.value, isPlayer = score.playerId == PlayGameServices.PlayerId });
			}
			ShowScores(GoogleLeaderboard.Instance, frenemies);
		});
	}

	/// <summary>
	/// Unlocks an achievement through Google Play Games when signed in. onlyOnce: callers that
	/// fire again and again (each point, each refresh, each run) send it only the first time on
	/// this device. showNotification: false for unlocks during a run, so no banner covers the game.
	/// </summary>
	public void UnlockAchievement(Achievement achievement, bool onlyOnce = false, bool showNotification = true)
	{
		string key = "Unlocked_" + achievement.Id;
		if (!PlayGameServices.isSignedIn() || (onlyOnce && PlayerPrefs.GetInt(key, 0) == 1))
		{
			return;
		}
		PlayGameServices.unlockAchievement(achievement.Id, showNotification);
		PlayerPrefs.SetInt(key, 1);
	}

	/// <summary>
	/// Adds steps to an incremental achievement. Google Play Games counts the steps itself, so the
	/// caller's percent of progress is not sent.
	/// </summary>
	public void IncrementAchievement(Achievement achievement, int steps, float percent)
	{
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.incrementAchievement(achievement.Id, steps);
		}
	}

	public void CheckForGemCollectAchievement(int totalGems)
	{
		if (totalGems >= 100)
		{
			UnlockAchievement(Achievement.HundredGems, true);
		}
		if (totalGems >= 500)
		{
			UnlockAchievement(Achievement.FiveHundredGems, true);
		}
		if (totalGems >= 1000)
		{
			UnlockAchievement(Achievement.ThousandGems, true);
		}
	}

	public void CheckForDeathTypeAchievement(DeathType type)
	{
		switch (type)
		{
			case DeathType.KillFloor:
			case DeathType.KillCeiling:
			case DeathType.KillLeft:
			case DeathType.KillSmackSpike:
			case DeathType.KillSpikeInBack:
				UnlockAchievement(Achievement.DeathBySpikes, true);
				break;
			case DeathType.KillFall:
				UnlockAchievement(Achievement.DeathByFall, true);
				break;
			case DeathType.KillSmackWall:
			case DeathType.KillJumpSmackWall:
				UnlockAchievement(Achievement.DeathByWall, true);
				break;
			case DeathType.KillZombieArm:
			case DeathType.KillZombieArmCeiling:
			case DeathType.KillZombieTorso:
			case DeathType.KillZombieInvisible:
				UnlockAchievement(Achievement.DeathByZombie, true);
				break;
		}
	}
	#endregion

	#region Twitter
	public void TWTLogin()
	{
		StartOtherAppFocus();
		TwitterCombo.showLoginDialog();
	}

	public IEnumerator TWTPostPicture()
	{
		yield return new WaitForEndOfFrame();
		StartOtherAppFocus();
		TwitterCombo.postStatusUpdate(ScoreMessage(), Screenshot());
	}

	public void TWTLoginSucceededCallback(string username)
	{
		OtherAppFocus = false;
		DebugMsg += "Logged in to Twitter as " + username + ".\n";
		LogOutcome("Twitter", "Login", "Success");
	}

	public void TWTLoginFailedCallback(string error)
	{
		OtherAppFocus = false;
		DebugMsg += "Twitter login failed: " + error + "\n";
		LogOutcome("Twitter", "Login", "Failed");
	}

	public void TWTRequestSucceededCallback(object result)
	{
		OtherAppFocus = false;
		DebugMsg += "Posted to Twitter.\n";
		LogOutcome("Twitter", "Share", "Completed");
		TwitterPostScore.Instance.PlayFlyingAnimation();
	}

	public void TWTRequestFailedCallback(string error)
	{
		OtherAppFocus = false;
		DebugMsg += "Twitter post failed: " + error + "\n";
		LogOutcome("Twitter", "Share", "Failed");
	}
	#endregion
}
