// Stand-in for the Kontagent analytics plug-in: a small working replacement that records and logs each call.
using System.Collections.Generic;
using UnityEngine;

public static class KontagentBinding
{
    public static bool SessionActive { get; private set; }
    public static int SessionsStarted { get; private set; }
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    /// <summary>
    /// Only testMode is used, and only in the log line; the other arguments are ignored.
    /// </summary>
    public static void startSession(string apiKey, bool testMode, string senderId, bool sendDeviceInfo,
        string userId = null, string customId = null, string referrerId = null, string installId = null)
    {
        if (SessionActive) { Debug.Log("Kontagent: session already active"); return; }
        SessionActive = true;
        SessionsStarted++;
        Debug.Log("Kontagent: session started" + (testMode ? " (test mode)" : ""));
    }

    public static void sendDeviceInformation(Dictionary<string, string> extra)
    {
        if (!SessionActive) { Debug.LogError("Kontagent: device information sent with no active session"); return; }
        Debug.Log("Kontagent: device information sent" + (extra == null ? "" : " with " + extra.Count + " extra values"));
    }

    /// <summary>
    /// Events are kept in this list only; nothing is sent to Kontagent.
    /// </summary>
    public static void customEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (!SessionActive) { Debug.LogError("Kontagent: event " + eventName + " dropped, no active session"); return; }
        var copy = parameters == null ? null : new Dictionary<string, string>(parameters);
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
        Debug.Log("Kontagent: event " + eventName);
    }

    public static void stopSession()
    {
        SessionActive = false;
        Debug.Log("Kontagent: session stopped");
    }
}
