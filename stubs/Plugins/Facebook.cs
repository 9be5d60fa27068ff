// Stand-in for the Facebook plug-in: a plain stand-in with local login, scores and picture posts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook
{
    public class FBScore { public string UserId; public string Name; public int Score; }
}

public static class FB
{
    // What the person at the login screen does, and who they are.
    public static bool UserAccepts = true;
    public static string LocalUserId = "fb-local";
    public static string LocalUserName = "Me";

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";
    /// <summary>
    /// Scores and posts live only in these in-memory lists, not on Facebook's servers.
    /// </summary>
    public static readonly List<Facebook.FBScore> Scores = new List<Facebook.FBScore>();
    public static readonly List<string> Posts = new List<string>();

    /// <summary>
    /// No Facebook dialog opens: UserAccepts decides, and every requested permission counts as
    /// granted, though on Facebook the user may decline some.
    /// </summary>
    public static void Login(string scope, Action<Dictionary<string, object>> answer)
    {
        Engine.AwayFromApp(() =>
        {
            if (!UserAccepts) { Debug.Log("FB: login declined"); answer?.Invoke(null); return; }
            IsLoggedIn = true;
            UserId = LocalUserId;
            var granted = new Dictionary<string, object>();
            foreach (var p in (scope ?? "").Split(','))
                if (p.Trim().Length > 0) granted[p.Trim()] = "granted";
            Debug.Log("FB: logged in as " + UserId);
            answer?.Invoke(granted);
        });
    }

    public static void QueryScores(Action<List<Facebook.FBScore>> answer)
    {
        bool ok = LoggedIn("query scores");
        Engine.NextFrame(() => answer?.Invoke(!ok ? new List<Facebook.FBScore>() :
            Scores.OrderByDescending(s => s.Score).Select(s => new Facebook.FBScore { UserId = s.UserId, Name = s.Name, Score = s.Score }).ToList()));
    }

    public static void PostScore(int score)
    {
        if (!LoggedIn("post score")) return;
        var mine = Scores.Find(s => s.UserId == UserId);
        if (mine == null) Scores.Add(new Facebook.FBScore { UserId = UserId, Name = LocalUserName, Score = score });
        else if (score > mine.Score) { mine.Score = score; mine.Name = LocalUserName; }
        Debug.Log("FB: score " + score + " posted");
    }

    public static void PostPicture(string message, byte[] image, Action<bool> answer)
    {
        Engine.AwayFromApp(() =>
        {
            bool ok = IsLoggedIn && image != null && image.Length > 0;
            if (ok) Posts.Add(message);
            Debug.Log(ok ? "FB: picture posted" : "FB: picture not posted (" + (IsLoggedIn ? "no image" : "not logged in") + ")");
            answer?.Invoke(ok);
        });
    }

    // Logs out, clears everything and puts the settings back to their defaults.
    public static void Reset()
    {
        IsLoggedIn = false;
        UserId = "";
        Scores.Clear();
        Posts.Clear();
        UserAccepts = true; LocalUserId = "fb-local"; LocalUserName = "Me";
    }

    static bool LoggedIn(string what)
    {
        if (!IsLoggedIn) Debug.LogError("FB: cannot " + what + ", not logged in");
        return IsLoggedIn;
    }
}
