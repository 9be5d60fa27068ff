/*
 * Restarts the run when clicked. It first logs analytics on run length, score and cause of death,
 * with length and score bucketed into readable ranges. Then it zooms out, plays a beep, and may
 * wait briefly for an ad before reloading the current level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TryAgain : UIButton
{
	public AudioClip BtnClick;
	[SerializeField] private float _maxWaitTime = 5f;
	
	private float _waitCounter;
	
	/// <summary>
	/// Each data value falls in the first range (min, max] that contains it. The matching Range
	/// entry is the bucket width inside that range; for example, times in (20, 45] are reported in
	/// 5-second steps.
	/// </summary>
	private DataRangeGrouping _timeGrouping = new DataRangeGrouping(
		new List<int[]> { new int[]{ -1, 20 }, new int[]{ 20, 45 }, new int[]{ 45, 120 }, new int[]{ 120, 300 }, new int[]{ 300, int.MaxValue } },
		new List<int> { 2, 5, 15, 30, int.MaxValue } );
	private DataRangeGrouping _scoreGrouping = new DataRangeGrouping(
		new List<int[]> { new int[]{ -1, 30 }, new int[]{ 30, 90 }, new int[]{ 90, 150 }, new int[]{ 150, 500 }, new int[]{ 500, int.MaxValue } },
		new List<int> { 1, 5, 10, 30, int.MaxValue } );
	
	/// <summary>
	/// Static, so it survives level reloads. After three timeouts, later restarts skip the ad wait.
	/// </summary>
	static int _timeOutCounter = 0; 
	
	public override void ClickEvent()
	{
		SocialMediaManager.Instance.LeaderboardLoaded = false;
		
		Interface.Instance.CurrentGameState = GameState.Hidden;
		
		FlurryCombo.Instance.LogEvent("try_again");
		
		UpsightManager.CustomEvent("Try_Again", "End_Of_Run");
		
		// Session time is rounded to whole seconds before bucketing.
		_timeGrouping.data = Mathf.RoundToInt( Interface.Instance.SessionTime );
		_scoreGrouping.data = Interface.Instance.Score;
		
		FlurryCombo.Instance.LogEvent("run_length" + RangeName(_timeGrouping));
		FlurryCombo.Instance.LogEvent("run_score" + RangeName(_scoreGrouping));
		FlurryCombo.Instance.LogEvent( "death_cause_" + Player.CauseOfDeath );
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add( "collider", Player.DeathComponent[1] );
		FlurryCombo.Instance.LogEventWithParameters( "death_component_" + Player.DeathComponent[0], parameters );
		parameters.Clear();
		parameters.Add( "Time_Lasted", _timeGrouping.data.ToString() );
		parameters.Add( "Score", _scoreGrouping.data.ToString() );
		parameters.Add( "Cause_of_Death", Player.CauseOfDeath );
		parameters.Add( "Level_Component", Player.DeathComponent[0] );
		parameters.Add( "Component_Collider", Player.DeathComponent[1] );
		
		FlurryCombo.Instance.LogEventWithParameters( "run_info", parameters );
		
		StartCoroutine( WaitForBeep() );
	}
	
	private IEnumerator WaitForBeep()
	{
		ZoomTransitioner.Instance.ZoomIn();
		audio.Play();
		
		yield return null;
		
		// The budget starts only after the first frame and also drains during the beep and zoom. A
		// long transition alone can use it up and count as a timeout.
		_waitCounter = _maxWaitTime;
		while( audio.isPlaying || ZoomTransitioner.Instance.Zooming )
		{
			_waitCounter -= Time.deltaTime;
			yield return null;
		}
		
		// The ad wait applies only from the third run on, and only while fewer than three timeouts
		// have happened.
		if( _timeOutCounter < 3 && Interface.Instance.NumOfRuns >= 3 )
		{
			while( !Interface.Instance.AdLoaded && !Interface.Instance.AdError && _waitCounter > 0f )
			{
				_waitCounter -= Time.deltaTime;
				yield return null;
			}
		}
		
		// Counts a timeout only when the budget ran out. An ad that loaded or failed before that
		// does not count.
		if( _waitCounter <=0f )
		{
			_timeOutCounter++;
		}
		
		Application.LoadLevel( Application.loadedLevel );
	}
	
	/// <summary>
	/// Values at or below -1 fit no range and get the error label.
	/// </summary>
	string RangeName( DataRangeGrouping group )
	{
		for( int i = 0; i < group.MinMax.Count; i++ )
		{
			if( group.data > group.MinMax[i][0] && group.data <= group.MinMax[i][1] )
			{
				return RangeXtoY( group.data, group.Range[i], group.MinMax[i][0] );
			}
		}
		return "_error_not_classifiable_in_dataRangeGroupings";
	}
	
	/// <summary>
	/// Finds the next multiple of range at or above toCheck. For example, 37 with range 5 and min
	/// 20 gives "_range_35-40"; the lower bound is clamped to min. With a width of 1 the exact
	/// value is used, such as "_range_7". A value of 0 gives "_range_0-2" when range is 2.
	/// </summary>
	string RangeXtoY(int toCheck, int range, int min)
	{
		if( range > 1 )
		{
			for( int i = ( range - toCheck % range ) % range; i < range; i++ )
			{
				if( (toCheck + i)%range == 0 )
				{
					return (toCheck+i) > 0 ? "_range_" + Mathf.Max( min, toCheck + i - range ).ToString() + "-" + (toCheck + i).ToString() : "_range_" + (toCheck + i).ToString() + "-" + (toCheck + i + range).ToString();
				}
			}
		}
		else
		{
			return "_range_" + toCheck.ToString();
		}
		
		return "_error_not_in_range";
	}
}
