/*
 * Tracks a day counter that advances only while a session is in play. The fractional part of the
 * counter is mapped through a curve into DayTime, which MoonIsOut and the achievement checks read.
 * Instance points at the last component to wake, and Awake must run before other code reads Day or
 * DayTime.
 */
using UnityEngine;

public class DayTimeTracker : MonoBehaviour 
{
	public static DayTimeTracker Instance { get; private set; }
	public float Day { get; private set; }
	public float DayTime { get; private set; }

	[SerializeField] private float _dayStart = 0;
	[SerializeField] private float _dayLength = 60;
	[SerializeField] private AnimationCurve _daytimeProfile = AnimationCurve.Linear(0, 0, 1, 1);
	private float _moonRiseTime = 0.3357f;
	private float _moonDuration = 0.5127f;
	
	private bool _checkedNightAchievement = false;
	private bool _checkedDayNightAchievement = false;
	
	public void Awake ()
	{
		Instance = this;
		Day = _dayStart;
		DayTime = _daytimeProfile.Evaluate(Day % 1);
	}
	
	public void Update ()
	{
		Interface i = Interface.Instance;
		if (i != null && i.CurrentGameState == GameState.InSession)
		{
			// Dividing deltaTime by timeScale advances the day by unscaled time. With _dayLength
			// 60, each real second adds 1/60 of a day.
			Day += (Time.deltaTime * (1f / Time.timeScale)) / _dayLength;
			DayTime = _daytimeProfile.Evaluate(Day % 1f);
			
			if (!_checkedNightAchievement && DayTime > .45f)
			{
				SocialMediaManager.Instance.UnlockAchievement(Achievement.GoatsGoneWild, true, false);
				_checkedNightAchievement = true;
			}
			
			if (!_checkedDayNightAchievement && Day > 1)
			{
				SocialMediaManager.Instance.UnlockAchievement(Achievement.AintNobodyGoatTimeForDat, true, false);
				_checkedDayNightAchievement = true;
			}
		}
	}
	
	public bool MoonIsOut ()
	{
		if (DayTime >= _moonRiseTime && DayTime < _moonRiseTime+_moonDuration)
		{
			return true;
		}
		return false;
	}
}
