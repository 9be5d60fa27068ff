/*
 * Covers gems, the power suit, the purchase menu and the daily reward calendar. Most tests set
 * PlayerPrefs before Launch, so the game starts with chosen counts. LaunchRewarded marks today's
 * reward as already taken, so the calendar neither pays out nor opens over the scene. Helpers
 * spawn prefabs just ahead of Wil, find live objects even outside the scene tree, and read private
 * fields through Get. Persistence is checked by reloading level 0 and reading the same values
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// A whole-day count from DateTime's epoch for the local date (Ticks / TicksPerDay). The tests
    /// write this number into DailyRewardDay and LastDayPlayed, so Today - 1 stands for yesterday.
    /// </summary>
    static int Today { get { return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay); } }

    // Today's reward already taken, so the calendar stays shut and pays nothing.
    void LaunchRewarded() { PlayerPrefs.SetInt("DailyRewardDay", Today); Launch(); }

    /// <summary>
    /// Checks every AudioSource under SoundManager, so the check passes whichever source plays the
    /// clip.
    /// </summary>
    static bool Playing(string clip)
    {
        return SoundManager.Instance.GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip);
    }

    /// <summary>
    /// Spawns the prefab offset by (dx, dy) from Wil's current position, at a spot the run reaches;
    /// callers wait up to one second for contact.
    /// </summary>
    GameObject Ahead(GameObject prefab, float dx, float dy)
    {
        return (GameObject)UnityEngine.Object.Instantiate(prefab, Scene.Wil.transform.position + new Vector3(dx, dy), Quaternion.identity);
    }

    // A live object outside the scene's tree, such as a burst left at the root.
    static GameObject Live(string name)
    {
        return AllObjects().Find(g => g.name == name);
    }

    /// <summary>
    /// Includes the day object itself. CheckMark(Clone) is the name Unity gives an instantiated
    /// CheckMark prefab.
    /// </summary>
    static bool Ticked(GameObject day) { return day.GetComponentsInChildren<Transform>().Any(t => t.name == "CheckMark(Clone)"); }

    /// <summary>
    /// Looked up again by the name PowerUpButton on each access.
    /// </summary>
    PowerUpActivate PowerUp { get { return Find<PowerUpActivate>("PowerUpButton"); } }

    [Fact]
    public void TouchingAGemCountsItKeepsItAndBurstsIt()
    {
        // Starting at 99 collected gems makes this gem the hundredth, which must unlock
        // HundredGems.
        PlayerPrefs.SetInt("GemsCollected", 99);
        LaunchRewarded();
        SignInGoogle();
        Tap();
        Frames(70);
        var gem = Ahead(Scene.GemPrefab, 1.5f, 0);
        var shard = gem.GetComponentInChildren<GemEffect>();
        Assert.True(Until(() => Game.GemCollectThisRun == 1, 1f));
        Frames(2);

        Assert.Equal(1, Game.GemScore);
        Assert.True(Playing("get_gem"));
        // On contact the gem hides its own renderer while its GemEffect child shows, and the gem
        // object is destroyed within a second.
        Assert.True(shard.renderer.enabled);
        Assert.False(gem.renderer.enabled);
        Assert.Contains(Achievement.HundredGems.Id, PlayGameServices.UnlockedAchievements);
        Assert.True(Until(() => gem == null, 1f));

        // GemScore still reads 1 after a reload, which shows the gem was saved and not only
        // counted for the run.
        Application.LoadLevel(0);
        Frames(2);
        Assert.Equal(1, Game.GemScore);
    }

    [Fact]
    public void TheSuitTurnsAHitIntoTheGraceBubbleThatKicksObstaclesAwayAndEndsInUndies()
    {
        // One stored suit lets the press put it on, taking the count to zero.
        PlayerPrefs.SetInt("PowerSuitCount", 1);
        LaunchRewarded();
        Tap();
        Press(PowerUp);
        Assert.Equal(PlayerState.PowerSuit, Scene.Wil.CurrentPlayerState);
        Assert.Equal(0, Game.PowerSuitCount);

        var ball = Get<GameObject>(Scene.Wil, "_powerball");
        Frames(70);
        Tap();
        // Waits for a full jump, up and back to the ground, and then for the run animation, so the
        // spike meets Wil while he is running.
        Assert.True(Until(() => !Scene.Wil.Grounded) && Until(() => Scene.Wil.Grounded));
        Frames(2);
        Assert.Equal("WilRun", Scene.Wil.Animator.CurrentClip.name);
        // First spike: instead of killing Wil, the hit moves him to Transition and shows the
        // _powerball bubble.
        Ahead(Scene.SpikePrefab, 1.5f, -0.5f);
        Assert.True(Until(() => Scene.Wil.CurrentPlayerState == PlayerState.Transition, 1f));
        Assert.True(ball.activeSelf);
        Assert.True(Until(() => Scene.Wil.Grounded));
        // Second spike during the bubble: it gains a Rigidbody2D and its collider is switched off,
        // so it is knocked away instead of hitting.
        var spike = Ahead(Scene.SpikePrefab, 1.5f, -0.5f);
        Assert.True(Until(() => spike.GetComponent<Rigidbody2D>() != null, 1f));
        Assert.False(spike.collider2D.enabled);

        // Within three seconds the suit ends in Undies and the bubble hides, while Wil stays alive
        // and the session continues.
        Assert.True(Until(() => Scene.Wil.CurrentPlayerState == PlayerState.Undies, 3f));
        Frames(2);
        Assert.False(ball.activeSelf);
        Assert.False(Scene.Wil.IsDead);
        Assert.Equal(GameState.InSession, Game.CurrentGameState);
    }

    [Fact]
    public void WithoutASuitThePressOpensTheStoreAndTheThirdUseUnlocksMotorgoated()
    {
        LaunchRewarded();
        SignInGoogle();
        // With no suits stored, the press opens the purchase menu and leaves Wil in the Normal
        // state.
        Press(PowerUp);
        Assert.True(Scene.PurchaseMenu.activeSelf);
        Assert.Equal(PlayerState.Normal, Scene.Wil.CurrentPlayerState);

        // One suit and two earlier uses make this the third use, which unlocks Motorgoated but not
        // LosingYourWool.
        PlayerPrefs.SetInt("PowerSuitCount", 1);
        PlayerPrefs.SetInt("PowerSuitsUsed", 2);
        Press(PowerUp);
        Assert.Equal(PlayerState.PowerSuit, Scene.Wil.CurrentPlayerState);
        Assert.Contains(Achievement.Motorgoated.Id, PlayGameServices.UnlockedAchievements);
        Assert.DoesNotContain(Achievement.LosingYourWool.Id, PlayGameServices.UnlockedAchievements);
    }

    [Fact]
    public void HundredGemsBuyASuitAndCloseHidesTheStore()
    {
        // 150 gems minus the 100 a suit costs leaves 50.
        PlayerPrefs.SetInt("GemScore", 150);
        LaunchRewarded();
        Press(PowerUp);
        Press(Find<GemPurchasePowerUp>("BuyWithGems"));
        Assert.Equal(50, Game.GemScore);
        Assert.Equal(1, Game.PowerSuitCount);

        Press(Find<ClosePurchaseMenu>("Close"));
        Assert.False(Scene.PurchaseMenu.activeSelf);
    }

    [Fact]
    public void NinetyNineGemsBuyNothing()
    {
        // One gem short of 100, so the purchase neither spends gems nor adds a suit.
        PlayerPrefs.SetInt("GemScore", 99);
        LaunchRewarded();
        Press(PowerUp);
        Press(Find<GemPurchasePowerUp>("BuyWithGems"));
        Assert.Equal(99, Game.GemScore);
        Assert.Equal(0, Game.PowerSuitCount);
    }

    [Fact]
    public void AnUnpaidPurchaseAddsNoSuitsAndIsLoggedAPaidOneAddsFive()
    {
        LaunchRewarded();
        Press(PowerUp);
        // Buying with money hands focus to another app. With no payment made, the completion a few
        // frames later logs an error and Purchase_Error, adds nothing and gives focus back.
        Press(Find<IAPGoats>("BuyWithMoney"));
        Assert.True(SocialMediaManager.Instance.OtherAppFocus);
        Frames(3);

        Assert.Equal(0, Game.PowerSuitCount);
        Assert.Contains(Debug.Errors, e => e.StartsWith("Purchase error: "));
        Assert.Contains(FlurryAndroid.Events, e => e.Name == "Purchase_Error");
        Assert.False(SocialMediaManager.Instance.OtherAppFocus);

        // Calling the completion handler directly with success adds five suits.
        IAPManager.Instance.PurchaseCompletion(true, null);
        Assert.Equal(5, Game.PowerSuitCount);
    }

    [Fact]
    public void TheFirstLaunchOfTheDayPaysDayOneAndTheCalendarClosesUntilTomorrow()
    {
        // Plain Launch with no DailyRewardDay set, so the calendar opens on its first week with
        // day one's reward button.
        Launch();
        var week = Scene.DailyRewardMenu.GetComponent<WeekEnabler>();
        Assert.True(Scene.DailyRewardMenu.activeSelf);
        Assert.True(Get<GameObject[]>(week, "_weeks")[0].activeSelf);
        Assert.NotNull(Get<GameObject[]>(week, "_days")[0].GetComponent<DailyRewardButton>());
        Assert.Equal(0, Game.GemScore);

        // Day one pays 10 gems within two seconds as a root-level GemBurst of ten particles. The
        // calendar has stopped zooming by then, and the close button appears only afterwards.
        Assert.True(Until(() => Game.GemScore == 10, 2f));
        Assert.False(ZoomTransitioner.Instance.Zooming);
        Assert.Equal(0f, Get<GameObject[]>(week, "_days")[0].transform.GetChild(1).GetComponent<tk2dSprite>().color.a);
        Assert.Equal(10, Live("GemBurst(Clone)").GetComponent<ParticleSystem>().Emitted);
        var close = Get<GameObject>(week, "_closeButton");
        Assert.False(close.activeSelf);
        Assert.True(Until(() => close.activeSelf, 2f));

        // After exit, the menu reference reads as null a frame later. On the reloaded level the
        // calendar stays closed and the 10 gems remain.
        Press(close.GetComponent<DailyPrizeExit>());
        Frames(1);
        Assert.True(Scene.DailyRewardMenu == null);

        Application.LoadLevel(0);
        Frames(2);
        Assert.False(Scene.DailyRewardMenu.activeSelf);
        Assert.Equal(10, Game.GemScore);
    }

    [Fact]
    public void ConsecutiveDaysCountOnAGapStartOverAndStopAtTheCalendarsEnd()
    {
        // Played yesterday with a streak of 2, so today makes 3 and pays day three (index 2): a
        // power suit and no gems. Days one and two show check marks, and day four does not.
        PlayerPrefs.SetInt("LastDayPlayed", Today - 1);
        PlayerPrefs.SetInt("ConsecutiveDaysPlayed", 2);
        Launch();
        Assert.Equal(3, Game.ConsecutiveDaysPlayed);
        var days = Get<GameObject[]>(Scene.DailyRewardMenu.GetComponent<WeekEnabler>(), "_days");
        Assert.NotNull(days[2].GetComponent<DailyRewardButton>());
        Assert.True(Until(() => Game.PowerSuitCount == 1, 2f));
        Assert.Equal(0, Game.GemScore);
        Assert.True(Ticked(days[0]) && Ticked(days[1]) && !Ticked(days[3]));

        // Writes the streak state, reloads the level and returns the streak count the game
        // computes from it.
        Func<int, int, int> relaunch = (lastDay, count) =>
        {
            PlayerPrefs.SetInt("LastDayPlayed", lastDay);
            PlayerPrefs.SetInt("ConsecutiveDaysPlayed", count);
            Application.LoadLevel(0);
            Frames(2);
            return Game.ConsecutiveDaysPlayed;
        };
        // Played today: 3 stays 3. Played two days ago: the gap restarts the streak at 1. Played
        // yesterday with 10: it stays 10, the calendar's end.
        Assert.Equal(3, relaunch(Today, 3));
        Assert.Equal(1, relaunch(Today - 2, 5));
        Assert.Equal(10, relaunch(Today - 1, 10));
    }
}
