/*
 * Static front for analytics. Callers use the CustomEvent variants, which store an optional value
 * and level in shared static fields and hand off to SendCustomEvent. That method may log to Flurry
 * and, when a manager instance exists, sends a keyed event through KontagentBinding. The
 * MonoBehaviour side survives scene loads, opens a PlayHaven notification and starts a session at
 * Start, stops and restarts the session on pause and resume, and turns PlayHaven content callbacks
 * into custom events. Content requests mark focus as moved to another app; the dismiss and error
 * callbacks clear that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpsightManager : MonoBehaviour{
    private const string    APIKey              = "UPSIGHT_API_KEY_PLACEHOLDER";
    /// <summary>
    /// _instance is all that IsLoggedInUpsight checks; its presence alone stands for being logged
    /// in.
    /// </summary>
    private static          int _userId         = -1;
    private static          UpsightManager _instance;
    /// <summary>
    /// Value and level reach SendCustomEvent through these statics, so each wrapper sets them just
    /// before its call and the next call overwrites them.
    /// </summary>
    private static          int _value, _level;

    [SerializeField]
    private             bool _usePlayHaven = true;

    private void OpenNotification() {
        // With _usePlayHaven off, no notification is opened, but sessions and events still go out.
        if (_usePlayHaven) {
            Debug.Log("Called open notification");
            PlayHavenManager.Instance.OpenNotification(string.Empty);
        }
    }

    private void OnEnable() {
        // Subscribed on enable and removed on disable, so a disabled manager stops turning content
        // callbacks into events.
        PlayHavenManager.Instance.OnDismissContent          += HandleOnDismissContent;
        PlayHavenManager.Instance.OnDidDisplayContent       += HandleOnDidDisplayContent;
        PlayHavenManager.Instance.OnErrorContentRequest     += HandleOnErrorContentRequest;
    }

    private void OnDisable() {
        PlayHavenManager.Instance.OnDismissContent          -= HandleOnDismissContent;
        PlayHavenManager.Instance.OnDidDisplayContent       -= HandleOnDidDisplayContent;
        PlayHavenManager.Instance.OnErrorContentRequest     -= HandleOnErrorContentRequest;
    }

    private void StartSession() {
        if (IsLoggedInUpsight()) {
            print("Starting Upsight session");
            KontagentBinding.startSession(APIKey, false, null, true, null, null, null, null);
            KontagentBinding.sendDeviceInformation(null);
        }
    }

    /// <summary>
    /// Plain event with neither value nor level; eventName and st1 must be non-empty for the
    /// Upsight send.
    /// </summary>
    public static void CustomEvent(string eventName, string st1, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false) {
        SendCustomEvent(eventName, st1, false, false, metaData, st2, st3, sendFlurryEvent);
    }

    public static void CustomEventWithValue(string eventName, string st1, int value, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false) {
        _value = value;
        SendCustomEvent(eventName, st1, true, false, metaData, st2, st3, sendFlurryEvent);
    }

    public static void CustomEventWithLevel(string eventName, string st1, int level, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false) {
        _level = level;
        SendCustomEvent(eventName, st1, false, true, metaData, st2, st3, sendFlurryEvent);
    }

    /// <summary>
    /// Sets both value and level, so the event carries both "v" and "l" entries.
    /// </summary>
    public static void CustomEvent(string eventName, string st1, int value, int level, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false) {
        _value = value;
        _level = level;
        SendCustomEvent(eventName, st1, true, true, metaData, st2, st3, sendFlurryEvent);
    }

    public static void SendContentRequest(string name) {
        Debug.Log("Sending Content Request");
        SocialMediaManager.Instance.StartOtherAppFocus();
        PlayHavenManager.Instance.ContentRequest(name, false);
    }

    /// <summary>
    /// Flurry is sent before the Upsight checks, so it goes out even with no instance or with empty
    /// eventName or st1.
    /// </summary>
    private static void SendCustomEvent(string eventName, string st1, bool hasValue, bool hasLevel, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null, bool sendFlurryEvent = false) {
        if (sendFlurryEvent) {
            SendFlurryEvent(eventName, st1, hasValue, hasLevel, metaData, st2, st3);
        }

        if (IsLoggedInUpsight()) {
            if (!RequiredDataIsValid(eventName, st1)) {
                Debug.LogError("Required data was invalid : will not send event");
                return;
            }

            // Keys sent: "st1" always, "data" for non-empty metadata, "st2" and "st3" when
            // non-empty, and "l" and "v" from the statics when flagged.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("st1", st1);
            if (metaData == null) metaData = new Dictionary<string, string>();
            // Metadata is flattened into one JSON-like string; an empty dictionary adds no "data"
            // key.
            if (metaData != null && metaData.Count > 0)     dictionary.Add("data", DictionaryToString(metaData));
            if (!string.IsNullOrEmpty(st2))                 dictionary.Add("st2", st2);
            if (!string.IsNullOrEmpty(st3))                 dictionary.Add("st3", st3);
            if (hasLevel)                                   dictionary.Add("l", _level.ToString());
            if (hasValue)                                   dictionary.Add("v", _value.ToString());

            KontagentBinding.customEvent(eventName, dictionary);
        }
    }

    private static void SendFlurryEvent(string eventName, string st1, bool hasValue, bool hasLevel, Dictionary<string, string> metaData = null, string st2 = null, string st3 = null) {
        // The Flurry name starts from st1 and appends st2, st3, value and level. For example, st1
        // "Upsight", st2 "Content_Request" and value 5 give "Upsight_Content_Request_Value: 5".
        string flurryEventName = st1;

        // Only null is skipped, so an empty st2 or st3 still adds a bare underscore.
        if(st2 != null) {
            flurryEventName += "_" + st2;
        }
        if(st3 != null) {
            flurryEventName += "_" + st3;
        }
        if(hasValue) { 
            flurryEventName += "_Value: " + _value;
        }
        if(hasLevel) { 
            flurryEventName += "_Level: " + _level;
        }
        
        // Metadata goes out as parameters when present; null falls back to the plain event.
        if(metaData != null) {
            FlurryCombo.Instance.LogEventWithParameters(flurryEventName, metaData);
        } else {
            FlurryCombo.Instance.LogEvent(flurryEventName);
        }
    }

    private static bool RequiredDataIsValid(string eventName, string st1) {
        return (!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(st1));
    }

    private static string DictionaryToString(Dictionary<string, string> dictionary) {
        string dictionaryString = "{";
        // Each pair becomes "key":"value" followed by a comma, and the last comma is trimmed, so
        // keys a and b with values 1 and 2 give {"a":"1","b":"2"}.
        foreach (KeyValuePair<string, string> item in dictionary) {
            dictionaryString += "\"" + item.Key + "\":";
            dictionaryString += "\"" + item.Value + "\",";
        }
        dictionaryString = dictionaryString.TrimEnd(',');
        return dictionaryString + "}";
    }

    /// <summary>
    /// Each content callback is reported as a custom event with st1 "Upsight" and st2
    /// "Content_Request".
    /// </summary>
    private void HandleOnDidDisplayContent(int requestId) {
        CustomEvent("Displayed", "Upsight", null, "Content_Request");
        Debug.Log("Content Displayed.");
    }

    static void HandleOnDismissContent(int requestId, PlayHaven.DismissType dismissType) {
        CustomEvent("Dismissed", "Upsight", null, "Content_Request");
        Debug.Log("Content Dismissed(type): " + dismissType);
        SocialMediaManager.Instance.OtherAppFocus = false;
    }

    void HandleOnErrorContentRequest(int requestId, PlayHaven.Error error) {
        // The event name carries the error: "Error" followed by the error's string form.
        CustomEvent("Error" + error, "Upsight", null, "Content_Request");
        Debug.Log("Error on Content Request: " + error);
        SocialMediaManager.Instance.OtherAppFocus = false;
    }

    private static bool IsLoggedInUpsight() {
        return (_instance != null);
    }

    private void Awake() {
        // Each Awake overwrites _instance, so the most recent manager to wake is the one static
        // calls report through.
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start() {
        // Opens the notification before starting the session; resuming from pause does the two in
        // the other order.
        OpenNotification();
        StartSession();
    }

    private void OnApplicationPause(bool paused) {
        if (IsLoggedInUpsight()) {
            // Pausing ends the session, and resuming starts a fresh one.
            if (paused) {
                KontagentBinding.stopSession();
            } else {
                StartSession();
                OpenNotification();
            }
        }
    }

    private void HandleUserLoggedIn() {
        OpenNotification();
        StartSession();
    }

    private void HandleUserLoggedOut() {
        if (IsLoggedInUpsight()) {
            KontagentBinding.stopSession();
        }
    }

    private void OnDestroy() {
    }
}
