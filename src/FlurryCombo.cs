/*
 * Keeps one persistent instance that starts a Flurry Android session on Awake and passes logging
 * calls through to FlurryAndroid. A duplicate destroys its own GameObject and returns before
 * starting a session, so only the kept instance starts one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryCombo : MonoBehaviour {
	private const string _iOSFlurryID = "YOUR_IOS_FLURRY_API_KEY";
	private const string _androidFlurryID = "YOUR_ANDROID_FLURRY_API_KEY";

	public static FlurryCombo Instance;

	void Awake()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
			return;
		} 
		else {
			Instance = this;
		}
		
		DontDestroyOnLoad(this.gameObject);
		FlurryAndroid.onStartSession(_androidFlurryID, false, false);
	}

	public void LogEvent(string eventName, bool isTimed = false)
	{
		FlurryAndroid.logEvent(eventName, isTimed);
	}

	public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
	{
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}
	
	/// <summary>
	/// Ends an event that was started through LogEvent with isTimed set to true under the same
	/// name.
	/// </summary>
	public void EndTimedEvent(string eventName)
	{
		FlurryAndroid.endTimedEvent(eventName);
	}
}
