// Stand-in for the Everyplay recording plug-in: a plain stand-in that keeps track of recordings without capturing anything.
using System;
using UnityEngine;

public static class Everyplay
{
    static Action<bool> _ready;
    public static bool IsRecording { get; private set; }
    public static bool HasRecording { get; private set; }
    public static int PlaysOfLastRecording { get; private set; }

    // Each handler added hears "ready" on the next frame, if it is still subscribed then.
    public static event Action<bool> ReadyForRecording
    {
        add
        {
            if (value == null) return;
            _ready += value;
            Engine.NextFrame(() =>
            {
                if (_ready != null && Array.IndexOf(_ready.GetInvocationList(), value) >= 0) value(true);
            });
        }
        remove { _ready -= value; }
    }

    public static void StartRecording()
    {
        IsRecording = true;
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        if (!IsRecording) { Debug.Log("Everyplay: not recording"); return; }
        IsRecording = false;
        HasRecording = true;
        PlaysOfLastRecording = 0;
        Debug.Log("Everyplay: recording stopped");
    }

    // The player takes the screen, so playing goes through AwayFromApp.
    public static void PlayLastRecording()
    {
        if (!HasRecording) { Debug.LogError("Everyplay: there is no recording to play"); return; }
        PlaysOfLastRecording++;
        Debug.Log("Everyplay: playing last recording");
        Engine.AwayFromApp(() => { });
    }
}
