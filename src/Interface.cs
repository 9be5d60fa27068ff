using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's controller, one per scene: the state of the run, the scores and what is kept
/// between runs and launches, the days played, and the end of a run.
/// </summary>
public class Interface : MonoBehaviour
{
	[SerializeField] private Player _player;
	[SerializeField] private GameObject _endOfRunMenu;
	[SerializeField] private GameObject _dailyRewardMenu;
	// The days of the reward calendar; ConsecutiveDaysPlayed stays within them.
	[SerializeField] private int _calendarDays = 10;
	// Time for the death to play out before the end-of-run menu appears.
	[SerializeField] private float _endOfRunDelay = 1.5f;

	public static Interface Instance { get; private set; }

	// Runs since launch: a static, so it survives the reload of the scene.
	private static int _numOfRuns;

	public GameState CurrentGameState { get; set; }
	public int NumOfRuns { get { return _numOfRuns; } }
	public float SessionTime { get; private set; }
	public int Score { get; private set; }
	public int GemCollectThisRun { get; set; }
	public bool UsedPowerSuit { get; set; }
	public List<GameObject> BlocksOnScreen { get; private set; }
	public bool AdLoaded { get; set; }
	public bool AdError { get; set; }
	public bool EveryplayReady { get; set; }
	public int ConsecutiveDaysPlayed { get; private set; }

	public int TotalRuns
	{
		get { return PlayerPrefs.GetInt("TotalRuns", 0); }
		private set { PlayerPrefs.SetInt("TotalRuns", value); }
	}

	public int GemScore
	{
		get { return PlayerPrefs.GetInt("GemScore", 0); }
		set { PlayerPrefs.SetInt("GemScore", value); }
	}

	public int PowerSuitCount
	{
		get { return PlayerPrefs.GetInt("PowerSuitCount", 0); }
		set { PlayerPrefs.SetInt("PowerSuitCount", value); }
	}

	public bool VibrateOn
	{
		get { return PlayerPrefs.GetInt("VibrateOn", 1) == 1; }
		set { PlayerPrefs.SetInt("VibrateOn", value ? 1 : 0); }
	}

	public string LastLeaderboardLoaded
	{
		get { return PlayerPrefs.GetString("LastLeaderboardLoaded", "none"); }
		set { PlayerPrefs.SetString("LastLeaderboardLoaded", value); }
	}

	public bool CollectedDailyReward
	{
		get { return PlayerPrefs.GetInt("DailyRewardDay", 0) == Today; }
		set { PlayerPrefs.SetInt("DailyRewardDay", value ? Today : 0); }
	}

	private static int Today
	{
		get { return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay); }
	}

	private void Awake()
	{
		Instance = this;
		CurrentGameState = GameState.New;
		BlocksOnScreen = new List<GameObject>();
		TotalRuns++;
		_numOfRuns++;
		CountDaysPlayed();
	}

	private void Start()
	{
		if (!CollectedDailyReward)
		{
			_dailyRewardMenu.SetActive(true);
		}
	}

	private void Update()
	{
		if (CurrentGameState == GameState.InSession)
		{
			SessionTime += Time.deltaTime;
		}
	}

	// After the Player's Update, so the tap that starts the run is not also read as a jump.
	private void LateUpdate()
	{
		if (CurrentGameState == GameState.New && Input.GetMouseButtonDown(0))
		{
			CurrentGameState = GameState.InSession;
			_player.Begin(false);
			if (EveryplayReady)
			{
				Everyplay.StartRecording();
			}
		}
	}

	/// <summary>
	/// The same day keeps the count, the next day adds one, and a longer gap starts again at 1.
	/// </summary>
	private void CountDaysPlayed()
	{
		int lastDay = PlayerPrefs.GetInt("LastDayPlayed", 0);
		int days = PlayerPrefs.GetInt("ConsecutiveDaysPlayed", 0);
		if (lastDay != Today)
		{
			days = lastDay == Today - 1 ? days + 1 : 1;
			PlayerPrefs.SetInt("LastDayPlayed", Today);
		}
		ConsecutiveDaysPlayed = Mathf.Clamp(days, 1, _calendarDays);
		PlayerPrefs.SetInt("ConsecutiveDaysPlayed", ConsecutiveDaysPlayed);
	}

	public void AwardPoint()
	{
		Score++;
	}

	/// <summary>
	/// Keeps the ground blocks ordered left to right.
	/// </summary>
	public void AddBlock(GameObject block)
	{
		int i = 0;
		while (i < BlocksOnScreen.Count && BlocksOnScreen[i].transform.position.x <= block.transform.position.x)
		{
			i++;
		}
		BlocksOnScreen.Insert(i, block);
	}

	public IEnumerator HandleDeath()
	{
		CurrentGameState = GameState.Dead;
		if (Score > PlayerPrefs.GetInt("BestScore", 0))
		{
			PlayerPrefs.SetInt("BestScore", Score);
		}
		if (VibrateOn)
		{
			Handheld.Vibrate();
		}
		CameraRunnerScript.Instance.CauseScreenShake();
		Everyplay.StopRecording();
		SocialMediaManager.Instance.ReportScore(Score);
		// From the third run on, an ad is asked for; TryAgain waits for its answer.
		if (NumOfRuns >= 3)
		{
			AdMobAndroid.requestInterstitial();
		}

		yield return new WaitForSeconds(_endOfRunDelay);
		_endOfRunMenu.SetActive(true);
	}

	public IEnumerator WaitForFocus()
	{
		SocialMediaManager.Instance.StartOtherAppFocus();
		while (SocialMediaManager.Instance.OtherAppFocus)
		{
			yield return null;
		}
	}
}
