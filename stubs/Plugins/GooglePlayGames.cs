// Stand-in for the Play Game Services plug-in: a plain stand-in with local sign-in, leaderboards and achievements.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPGLeaderboardTimeScope { AllTime }

public class GPGScore { public string playerId; public string displayName; public long value; }

public static class PlayGameServices
{
    // What the person at the sign-in screen does, and who they are.
    public static bool UserAccepts = true;
    public static string PlayerId = "local-player";
    public static string PlayerName = "Player";

    public static string LastScreenShown;
    public static readonly HashSet<string> UnlockedAchievements = new HashSet<string>();
    public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
    public static readonly Dictionary<string, List<GPGScore>> Leaderboards = new Dictionary<string, List<GPGScore>>();
    static bool _signedIn;

    public static bool isSignedIn() { return _signedIn; }

    /// <summary>
    /// No Google sign-in screen opens; UserAccepts alone decides.
    /// </summary>
    public static void authenticate(Action<bool> answer)
    {
        Engine.AwayFromApp(() =>
        {
            if (UserAccepts) _signedIn = true;
            Debug.Log("PlayGameServices: " + (_signedIn ? "signed in" : "sign-in declined"));
            answer?.Invoke(_signedIn);
        });
    }

    /// <summary>
    /// The scope is ignored, and no Play Games screen opens.
    /// </summary>
    public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope scope) { Show("leaderboard:" + leaderboardId); }

    public static void showAchievements() { Show("achievements"); }

    static void Show(string screen)
    {
        if (!SignedIn("show " + screen)) return;
        LastScreenShown = screen;
        Debug.Log("PlayGameServices: showing " + screen);
        Engine.AwayFromApp(() => { });
    }

    public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope scope, Action<List<GPGScore>> answer)
    {
        bool ok = SignedIn("load scores");
        Engine.NextFrame(() =>
        {
            List<GPGScore> board;
            var list = ok && Leaderboards.TryGetValue(leaderboardId, out board)
                ? board.OrderByDescending(s => s.value).Select(s => new GPGScore { playerId = s.playerId, displayName = s.displayName, value = s.value }).ToList()
                : new List<GPGScore>();
            answer?.Invoke(list);
        });
    }

    public static void submitScore(string leaderboardId, long score)
    {
        if (!SignedIn("submit score")) return;
        List<GPGScore> board;
        // An unknown leaderboard id gets a new board here, where Play Games rejects ids it does
        // not know.
        if (!Leaderboards.TryGetValue(leaderboardId, out board)) Leaderboards[leaderboardId] = board = new List<GPGScore>();
        var mine = board.Find(s => s.playerId == PlayerId);
        if (mine == null) board.Add(new GPGScore { playerId = PlayerId, displayName = PlayerName, value = score });
        else if (score > mine.value) { mine.value = score; mine.displayName = PlayerName; }
        Debug.Log("PlayGameServices: score " + score + " submitted to " + leaderboardId);
    }

    /// <summary>
    /// The notification flag is ignored; no banner shows.
    /// </summary>
    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        if (!SignedIn("unlock achievement")) return;
        UnlockedAchievements.Add(achievementId);
        Debug.Log("PlayGameServices: achievement unlocked " + achievementId);
    }

    /// <summary>
    /// Steps add up without a cap and never unlock the achievement, as Play Games does once its
    /// step total is reached.
    /// </summary>
    public static void incrementAchievement(string achievementId, int steps)
    {
        if (!SignedIn("increment achievement")) return;
        int have;
        AchievementSteps.TryGetValue(achievementId, out have);
        AchievementSteps[achievementId] = have + steps;
        Debug.Log("PlayGameServices: achievement " + achievementId + " now at " + (have + steps) + " steps");
    }

    // Signs out, clears everything and puts the settings back to their defaults.
    public static void Reset()
    {
        _signedIn = false;
        LastScreenShown = null;
        UnlockedAchievements.Clear();
        AchievementSteps.Clear();
        Leaderboards.Clear();
        UserAccepts = true; PlayerId = "local-player"; PlayerName = "Player";
    }

    static bool SignedIn(string what)
    {
        if (!_signedIn) Debug.LogError("PlayGameServices: cannot " + what + ", not signed in");
        return _signedIn;
    }
}
