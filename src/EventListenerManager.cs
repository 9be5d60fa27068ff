/*
 * Turns plugin callbacks into flags on the shared Interface instance. OnEnable subscribes three
 * handlers to Everyplay and AdMob static events, and OnDisable removes the same three, so each
 * enable cycle leaves one subscription per event. The handlers only set flags and log ad errors.
 */
using UnityEngine;

public class EventListenerManager : MonoBehaviour {
	void Start ()
	{}

	void Update ()
	{}

	private void OnEnable()
	{
		
		//Add event registrations here
		Everyplay.ReadyForRecording += EveryplayReadyForRecording;
		AdMob.receivedAdEvent += AdViewReceiveEvent;
		AdMob.failedToReceiveAdEvent += AdViewFailedReceive;
	}

	private void OnDisable()
	{
		//Removing event registrations is very important. Prevent possible exceptions.
		Everyplay.ReadyForRecording -= EveryplayReadyForRecording;
		AdMob.receivedAdEvent -= AdViewReceiveEvent;
		AdMob.failedToReceiveAdEvent -= AdViewFailedReceive;
	}

	private void AdViewReceiveEvent()
	{
		Interface.Instance.AdLoaded = true;
	}

	private void AdViewFailedReceive(string error)
	{
		Interface.Instance.AdError = true;
		Debug.Log("Ad error: " + error);
	}

	/// <summary>
	/// The enabled argument is ignored, so readiness is flagged true whatever value arrives.
	/// </summary>
	private void EveryplayReadyForRecording (bool enabled) 
	{
		Interface.Instance.EveryplayReady = true;
	}

	private void HandleadViewDidChange(bool obj)
	{
		Debug.Log("iAd View did Change: " + obj);
		Interface.Instance.AdLoaded = obj;
	}
	
	
	private void HandleinterstitalAdFailed(string obj)
	{
		Interface.Instance.AdError = true;
		Debug.Log("iAd error: " + obj);
	}
}
