// Stand-in for the AdMob ads plug-in: a plain stand-in; no ad network is reachable, so by default no ad fills.
using System;
using UnityEngine;

public static class AdMob
{
    public static bool HasFill = false;
    public static event Action receivedAdEvent;
    public static event Action<string> failedToReceiveAdEvent;

    internal static void Answer()
    {
        if (HasFill) receivedAdEvent?.Invoke();
        else failedToReceiveAdEvent?.Invoke("No fill");
    }
}

public static class AdMobAndroid
{
    public static float BannerHeight = 50f;   // banner height in pixels
    public static int Requests { get; private set; }

    public static float getAdViewHeight() { return BannerHeight; }

    public static void requestInterstitial()
    {
        Requests++;
        Debug.Log("AdMob: interstitial requested");
        Engine.NextFrame(AdMob.Answer);
    }
}
