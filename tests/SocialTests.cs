/*
 * Drives the end-of-run menu through its social buttons and checks what each one changes: Google
 * sign-in and leaderboards, Facebook friends' scores, score posts, replay of the recorded run, and
 * the rate and link buttons. Each test first seeds service state, such as leaderboard scores or
 * whether the user accepts sign-in. It then opens the menu, either directly or by playing a run
 * until death, presses components found in the scene and advances frames before asserting, because
 * several results appear only after a few frames. Board texts are read in hierarchy order, and
 * each entry is a name text followed by a score text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// Opens the end menu without playing a run, for tests that need neither a score nor a
    /// recording.
    /// </summary>
    void OpenEndMenu() { Launch(); Scene.EndOfRunMenu.SetActive(true); Frames(2); }

    /// <summary>
    /// RunWithJumps gets the condition Game.Score &gt;= score, which is already true with the
    /// default 0. The final Until waits for the end menu, so Die returns only after the run has
    /// ended, with a recording started by the first tap.
    /// </summary>
    void Die(int score = 0)
    {
        Launch();
        Tap();
        Assert.True(Everyplay.IsRecording);
        RunWithJumps(() => Game.Score >= score);
        Assert.True(Until(() => Scene.EndOfRunMenu.activeSelf));
    }

    static tk2dTextMesh[] Texts(GameObject board) { return board.GetComponentsInChildren<tk2dTextMesh>(); }

    /// <summary>
    /// Takes the first entries*2 texts, because each entry is a name and then a score; 3 entries
    /// give six strings such as Bob, 12, Cy, 8, Ann, 5.
    /// </summary>
    static string[] Shown(GameObject board, int entries)
    {
        return Texts(board).Take(entries * 2).Select(t => t.CommittedText).ToArray();
    }

    [Fact]
    public void GoogleSignInHidesTheLoginAndTheButtonsShowTheLeaderboardAndLoadTheGoogleBoard()
    {
        // The scores are seeded out of order (5, 12, 8), so seeing 12, 8, 5 on the board proves it
        // sorts by value, highest first.
        PlayGameServices.Leaderboards[Leaderboard.GPGTopMountainGoats.Id] = new List<GPGScore>
        {
            new GPGScore { playerId = "a", displayName = "Ann", value = 5 },
            new GPGScore { playerId = "b", displayName = "Bob", value = 12 },
            new GPGScore { playerId = "c", displayName = "Cy", value = 8 },
        };
        OpenEndMenu();
        // Held before sign-in so its activeSelf can still be checked after sign-in hides it.
        var facebookButton = Find<FBConnect>().gameObject;
        Press(Find<GoogleLogin>());
        Frames(3);
        Assert.True(PlayGameServices.isSignedIn());
        Assert.False(Scene.LoginPanel.activeSelf);
        Assert.False(facebookButton.activeSelf);

        Press(Find<GlobalLeaderboardButton>());
        // The global button must open the native leaderboard screen for this board's Id, recorded
        // as leaderboard: followed by the Id.
        Assert.Equal("leaderboard:" + Leaderboard.GPGTopMountainGoats.Id, PlayGameServices.LastScreenShown);
        Press(Find<FBGoogleLeaderboard>());
        Frames(2);
        Assert.False(Scene.FacebookBoard.activeSelf);
        Assert.True(Scene.GoogleBoard.activeSelf);
        Assert.True(SocialMediaManager.Instance.LeaderboardLoaded);
        Assert.Equal(new[] { "Bob", "12", "Cy", "8", "Ann", "5" }, Shown(Scene.GoogleBoard, 3));
    }

    [Fact]
    public void ACancelledSignInIsLoggedAndShowsNothingWhileAnAcceptedOneShowsTheScreenAfter()
    {
        OpenEndMenu();
        // With the user declining, each of the four buttons tries a Google sign-in and fails. Four
        // cancellation events show that every button asks; none may show a screen or switch the
        // boards.
        PlayGameServices.UserAccepts = false;
        foreach (var button in new Component[] { Find<GoogleLogin>(), Find<GlobalLeaderboardButton>(), Find<AchievementScreen>(), Find<FBGoogleLeaderboard>() })
        {
            Press(button);
            Frames(3);
        }
        Assert.Equal(4, FlurryAndroid.Events.Count(e => e.Name == "Google_Login_Cancelled"));
        Assert.Null(PlayGameServices.LastScreenShown);
        Assert.True(Scene.LoginPanel.activeSelf);
        Assert.True(Scene.FacebookBoard.activeSelf);
        Assert.False(Scene.GoogleBoard.activeSelf);

        PlayGameServices.UserAccepts = true;
        Press(Find<AchievementScreen>());
        // An accepted sign-in does not show the screen within the press itself; the achievements
        // screen appears only after frames pass.
        Assert.Null(PlayGameServices.LastScreenShown);
        Frames(3);
        Assert.Equal("achievements", PlayGameServices.LastScreenShown);
    }

    [Fact]
    public void FacebookConnectFillsTheFriendsBoardWithThePlayerInColourAndTheGoogleBoardSwitchesBack()
    {
        // Twelve scores descending from 100, with the local player at index 3 scoring 97; only the
        // first ten should reach the board.
        for (int i = 0; i < 12; i++)
            FB.Scores.Add(new Facebook.FBScore { UserId = i == 3 ? FB.LocalUserId : "f" + i, Name = "N" + i, Score = 100 - i });
        OpenEndMenu();
        SignInGoogle();
        var board = Find<FBGoogleLeaderboard>();
        Press(Find<FBConnect>());
        Frames(3);

        Assert.True(FB.IsLoggedIn);
        Assert.False(Scene.LoginPanel.activeSelf);
        var texts = Texts(Scene.FacebookBoard);
        // Even-indexed texts are names, N0 to N9, so the ten best show in score order and N10 and
        // N11 are left out.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => "N" + i), texts.Where((t, i) => i % 2 == 0).Select(t => t.CommittedText));
        // Entry 3 is the local player: texts 6 and 7 hold its name and its score of 97 (100 minus
        // 3). Its name takes the board's _userNameColor, while the next name stays white.
        Assert.Equal("97", texts[7].CommittedText);
        Assert.Equal(Get<Color>(board, "_userNameColor"), texts[6].color);
        Assert.Equal(Color.white, texts[8].color);
        Assert.Contains(Achievement.SocialGoat.Id, PlayGameServices.UnlockedAchievements);
        Assert.Empty(Debug.Errors);

        // Pressing the shared board shows the Google board, and pressing the Google board's own
        // component switches back to Facebook.
        Press(board);
        Frames(2);
        Press(Scene.GoogleBoard.GetComponent<GoogleLeaderboard>());
        Frames(2);
        Assert.True(Scene.FacebookBoard.activeSelf);
        Assert.False(Scene.GoogleBoard.activeSelf);
    }

    [Fact]
    public void SharingOnFacebookAsksForPublishingOnceAndPostsTheScoreAndTwitterPostsAndTheBirdFlies()
    {
        // Plays until the score is at least 2, so the posted text has a nonzero score to search
        // for.
        Die(2);
        Assert.True(Game.Score >= 2);
        var share = Find<FBPostScore>();
        Press(share);
        Frames(4);
        // Only the first share asks for publish permission and stores requestedPublishActions as
        // 1. The second share posts again without another login event.
        Assert.Equal(1, PlayerPrefs.GetInt("requestedPublishActions", 0));
        Assert.Single(FB.Posts);
        Assert.Contains(Game.Score.ToString(), FB.Posts[0]);
        Press(share);
        Frames(4);
        Assert.Equal(2, FB.Posts.Count);
        Assert.Equal(1, FlurryAndroid.Events.Count(e => e.Name == "Facebook_Login_Success"));

        var twitter = Find<TwitterPostScore>();
        // The bird is the Twitter button's first child, and it must have moved from its start
        // position by the time the post is ten frames old.
        var bird = twitter.transform.GetChild(0);
        var start = bird.position;
        Press(twitter);
        Frames(5);
        Assert.Single(TwitterCombo.Posts);
        Assert.Contains(Game.Score.ToString(), TwitterCombo.Posts[0]);
        Frames(10);
        Assert.NotEqual(start, bird.position);
    }

    [Fact]
    public void ReplayPlaysTheRecordingOfTheRunAndUnlocksItsAchievement()
    {
        // Die leaves a finished recording: recording has stopped, and Replay plays it exactly
        // once.
        Die();
        Assert.False(Everyplay.IsRecording);
        SignInGoogle();
        Press(Find<Replay>());
        Assert.Equal(1, Everyplay.PlaysOfLastRecording);
        Assert.Contains(Achievement.MilkingYourself.Id, PlayGameServices.UnlockedAchievements);
    }

    [Fact]
    public void RateOpensTheReviewPageOnceClickedAndTheLinksOpenTheirPages()
    {
        OpenEndMenu();
        SignInGoogle();
        // ReviewPagesOpened is a running count, so it is read first and the press must raise it by
        // exactly one.
        int reviews = EtceteraAndroid.ReviewPagesOpened;
        var rate = Find<RateApp>();
        Press(rate);
        Assert.Equal(reviews + 1, EtceteraAndroid.ReviewPagesOpened);
        Assert.Equal(1, PlayerPrefs.GetInt("ClickedRate", 0));
        // Once clicked, Rate stores ClickedRate as 1 and hides its own renderer.
        Assert.False(rate.renderer.enabled);
        Frames(2);

        Press(Find<JacksItunesLink>());
        Press(Find<PlayBB>());
        // The two link buttons must open two different URLs.
        Assert.Equal(2, Application.OpenedURLs.Distinct().Count());
        Assert.Contains(Achievement.LocalGoatHero.Id, PlayGameServices.UnlockedAchievements);
    }
}
