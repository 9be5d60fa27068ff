// Stand-in for the Flurry analytics plug-in: a small working replacement that records and logs each call.
using System.Collections.Generic;
using UnityEngine;

public class FlurryEvent { public string Name; public Dictionary<string, string> Parameters; public bool Timed; public bool Ended; }

public static class FlurryAndroid
{
    public static string SessionKey { get; private set; }
    /// <summary>
    /// Events stay in this list in memory; nothing reaches Flurry's servers.
    /// </summary>
    public static readonly List<FlurryEvent> Events = new List<FlurryEvent>();

    /// <summary>
    /// The key is only kept and the flags are only logged; no Flurry session opens.
    /// </summary>
    public static void onStartSession(string apiKey, bool enableTestAds, bool enableCrashReporting)
    {
        SessionKey = apiKey;
        Debug.Log("Flurry: session started (test ads " + enableTestAds + ", crash reporting " + enableCrashReporting + ")");
    }

    public static void logEvent(string eventName, bool isTimed = false)
    {
        logEvent(eventName, null, isTimed);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
    {
        var copy = parameters == null ? null : new Dictionary<string, string>(parameters);
        Events.Add(new FlurryEvent { Name = eventName, Parameters = copy, Timed = isTimed });
        Debug.Log("Flurry: event " + eventName + (isTimed ? " (timed)" : "") + (copy == null ? "" : " with " + copy.Count + " parameters"));
    }

    public static void endTimedEvent(string eventName)
    {
        // The newest timed event of that name that is still open.
        for (int i = Events.Count - 1; i >= 0; i--)
        {
            var e = Events[i];
            if (e.Timed && !e.Ended && e.Name == eventName)
            {
                e.Ended = true;
                Debug.Log("Flurry: timed event ended " + eventName);
                return;
            }
        }
        Debug.LogError("Flurry: no open timed event named " + eventName);
    }
}
