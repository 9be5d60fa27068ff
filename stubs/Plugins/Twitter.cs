// Stand-in for the Twitter plug-in: a plain stand-in with local login and status posts.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TwitterManager
{
    public static event Action<string> loginSucceededEvent;
    public static event Action<string> loginFailedEvent;
    public static event Action<object> requestDidFinishEvent;
    public static event Action<string> requestDidFailEvent;

    internal static void RaiseLoginSucceeded(string userName) { loginSucceededEvent?.Invoke(userName); }
    internal static void RaiseLoginFailed(string error) { loginFailedEvent?.Invoke(error); }
    internal static void RaiseRequestDidFinish(object result) { requestDidFinishEvent?.Invoke(result); }
    internal static void RaiseRequestDidFail(string error) { requestDidFailEvent?.Invoke(error); }
}

public static class TwitterCombo
{
    // What the person at the login screen does, and who they are.
    public static bool UserAccepts = true;
    public static string LocalUserName = "me";
    public static readonly List<string> Posts = new List<string>();
    static bool _loggedIn;

    public static bool isLoggedIn() { return _loggedIn; }

    /// <summary>
    /// No Twitter dialog opens; UserAccepts decides, and a success reports LocalUserName.
    /// </summary>
    public static void showLoginDialog()
    {
        Engine.AwayFromApp(() =>
        {
            if (!UserAccepts) { Debug.Log("Twitter: login cancelled"); TwitterManager.RaiseLoginFailed("Login cancelled"); return; }
            _loggedIn = true;
            Debug.Log("Twitter: logged in as " + LocalUserName);
            TwitterManager.RaiseLoginSucceeded(LocalUserName);
        });
    }

    public static void postStatusUpdate(string status, byte[] image)
    {
        Engine.AwayFromApp(() =>
        {
            string error = !_loggedIn ? "Not logged in" : image == null || image.Length == 0 ? "No image" : null;
            if (error != null) { Debug.Log("Twitter: post failed, " + error); TwitterManager.RaiseRequestDidFail(error); return; }
            // Posts stay in this list; nothing reaches Twitter.
            Posts.Add(status);
            Debug.Log("Twitter: status posted");
            // The result passed on is the status text, not a response from Twitter.
            TwitterManager.RaiseRequestDidFinish(status);
        });
    }

    // Logs out, clears the posts and puts the settings back to their defaults.
    public static void Reset()
    {
        _loggedIn = false;
        Posts.Clear();
        UserAccepts = true; LocalUserName = "me";
    }
}
