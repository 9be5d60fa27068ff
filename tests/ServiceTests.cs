/*
 * Exercises the game's services end to end: the music and vibration toggles, the settings
 * slide-out, analytics forwarding, ad requests, screen-relative layout, the zoom transition with
 * its sounds, and which objects survive a reload or leave the scene. Each test starts from a
 * launch, then drives taps and presses and advances frames. It asserts on sprite names, audio
 * clips, transforms and the counters the fakes keep. Private static fields are set through
 * reflection before Launch so that startup sees them, and Relaunch carries one stored setting
 * across a reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Reads the name of the sprite currently shown, which is how the tests tell a toggle's on art
    /// from its off art.
    /// </summary>
    static string Sprite(Component c) { return c.GetComponent<tk2dSprite>().CurrentSprite.name; }

    /// <summary>
    /// True once the game state reaches Dead within Until's wait; asserting on it makes a run that
    /// never ends fail instead of stalling.
    /// </summary>
    static bool Dead() { return Until(() => Game.CurrentGameState == GameState.Dead); }

    /// <summary>
    /// Compares vectors within a distance of 0.001 rather than exactly, since positions and scales
    /// come from float arithmetic; on failure the message prints both.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 1e-3f, want + " != " + got); }

    // A new launch on the same device, keeping one saved setting.
    void Relaunch(string key)
    {
        // Read before Engine.Reset and written back after it, so this one setting carries into the
        // next Launch; the default 1 applies only if the key was never stored.
        int saved = PlayerPrefs.GetInt(key, 1);
        Engine.Reset();
        PlayerPrefs.SetInt(key, saved);
        Launch();
    }

    static int Count<T>() where T : Component
    {
        // Counts the objects that carry a T, so a reload that duplicated a kept manager would show
        // a count above 1.
        return AllObjects().Count(g => g.GetComponent<T>() != null);
    }

    [Fact]
    public void MusicFollowsTheGameStateAndTheToggleSilencesItAcrossLaunches()
    {
        Launch();
        // The audio source is captured once; the asserts below show it switching clips from menu
        // to game to death.
        var music = GameSyncedMusic.Instance.audio;
        Assert.Equal("menu_music", music.clip.name);
        Assert.True(music.isPlaying);
        Tap();
        Assert.Equal("game_music", music.clip.name);
        Assert.True(Dead());
        Assert.Equal("death_music", music.clip.name);
        Assert.True(music.isPlaying);

        // Turning music off stops playback and swaps the toggle to its off sprite.
        Press(Find<MusicToggle>());
        Assert.False(music.isPlaying);
        Assert.Equal("music_off_01", Sprite(Find<MusicToggle>()));

        // After the relaunch, the stored off state must hold: nothing plays until the toggle is
        // pressed, and then the menu clip resumes.
        Relaunch("music");
        music = GameSyncedMusic.Instance.audio;
        Assert.False(music.isPlaying);
        Assert.Equal("music_off_01", Sprite(Find<MusicToggle>()));
        Press(Find<MusicToggle>());
        Assert.True(music.isPlaying);
        Assert.Equal("menu_music", music.clip.name);
        Assert.Equal("music_01", Sprite(Find<MusicToggle>()));
    }

    [Fact]
    public void VibrateToggleIsRememberedAndADeathVibratesOnlyWhenItIsOn()
    {
        Launch();
        Assert.Equal("vibration_01", Sprite(Find<VibrateToggle>()));
        Press(Find<VibrateToggle>());
        Assert.False(Game.VibrateOn);
        Assert.Equal("vibration_off_01", Sprite(Find<VibrateToggle>()));
        // Baseline vibration count: with vibration off, a death must leave it unchanged; after
        // turning it back on, a death must add exactly one.
        int buzzes = Handheld.Vibrations;
        Tap();
        Assert.True(Dead());
        Assert.Equal(buzzes, Handheld.Vibrations);

        Relaunch("VibrateOn");
        Assert.Equal("vibration_off_01", Sprite(Find<VibrateToggle>()));
        Press(Find<VibrateToggle>());
        Assert.Equal("vibration_01", Sprite(Find<VibrateToggle>()));
        Tap();
        Assert.True(Dead());
        Assert.Equal(buzzes + 1, Handheld.Vibrations);
    }

    [Fact]
    public void SettingsButtonSlidesTheTrainOutShowingItsButtonsAndBackHidingThem()
    {
        Launch();
        var cog = Find<SettingsButton>();
        var train = Scene.SettingsTrain.transform;
        var buttons = Scene.SettingsTrain.GetComponentsInChildren<MeshRenderer>();
        // DownEvent alone shows the pressed sprite settings_02, and completing the press returns
        // it to settings_01.
        cog.DownEvent();
        Assert.Equal("settings_02", Sprite(cog));
        Press(cog);
        Assert.Equal("settings_01", Sprite(cog));

        // Partway through the slide, the train's x lies between 5 and 8; after 65 frames in all,
        // it has settled at 4 with its button renderers enabled.
        Frames(30);
        Assert.InRange(train.localPosition.x, 5f, 8f);
        Frames(35);
        Assert.Equal(4f, train.localPosition.x, 3);
        Assert.All(buttons, b => Assert.True(b.enabled));

        // A second press slides it back to 9 over 65 frames and disables the renderers, hiding the
        // buttons.
        Press(cog);
        Frames(65);
        Assert.Equal(9f, train.localPosition.x, 3);
        Assert.All(buttons, b => Assert.False(b.enabled));
    }
    [Fact]
    public void AnalyticsSessionsEventsContentRequestsAndPauseResume()
    {
        // Clearing the session key first makes the equality below prove that Launch set it to
        // FlurryCombo's private Android ID.
        typeof(FlurryAndroid).GetProperty("SessionKey").SetValue(null, null);
        int sessions = KontagentBinding.SessionsStarted;
        Launch();
        Assert.Equal(typeof(FlurryCombo).GetField("_androidFlurryID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), FlurryAndroid.SessionKey);
        Assert.True(KontagentBinding.SessionActive);
        Assert.Equal(sessions + 1, KontagentBinding.SessionsStarted);

        // Opening settings logs to both backends: the name Settings_Show on one, and key Show with
        // st1 Settings on the other.
        Press(Find<SettingsButton>());
        Assert.Equal("Settings_Show", FlurryAndroid.Events.Last().Name);
        Assert.Equal("Show", KontagentBinding.Events.Last().Key);
        Assert.Equal("Settings", KontagentBinding.Events.Last().Value["st1"]);
        // A timed event is logged and then ended, so the latest entry must be marked Ended.
        FlurryCombo.Instance.LogEvent("Run", true);
        FlurryCombo.Instance.EndTimedEvent("Run");
        Assert.True(FlurryAndroid.Events.Last().Ended);

        int sent = KontagentBinding.Events.Count;
        // A content request sets OtherAppFocus at once; one frame later a Displayed then Dismissed
        // pair has been sent and focus is back.
        UpsightManager.SendContentRequest("end_of_run");
        Assert.True(SocialMediaManager.Instance.OtherAppFocus);
        Frames(1);
        Assert.Equal(new[] { "Displayed", "Dismissed" }, KontagentBinding.Events.Skip(sent).Select(e => e.Key));
        Assert.False(SocialMediaManager.Instance.OtherAppFocus);

        // Leaving the app ends the session, and a frame later it is active again; by then two more
        // starts have been counted since the check after Launch.
        Engine.AwayFromApp(() => { });
        Assert.False(KontagentBinding.SessionActive);
        Frames(1);
        Assert.True(KontagentBinding.SessionActive);
        Assert.Equal(sessions + 3, KontagentBinding.SessionsStarted);
    }

    [Fact]
    public void UpsightEventKeysAndTheFlurryNameFollowTheGivenParts()
    {
        Launch();
        // With value 3, the name joins the given parts with underscores and appends Value: 3,
        // while the keyed event gets st1, st2 and v.
        UpsightManager.CustomEventWithValue("Shown", "Upsight", 3, null, "Content_Request", null, true);
        Assert.Equal("Upsight_Content_Request_Value: 3", FlurryAndroid.Events.Last().Name);
        Assert.Equal("Shown", KontagentBinding.Events.Last().Key);
        Assert.Equal(new Dictionary<string, string> { { "st1", "Upsight" }, { "st2", "Content_Request" }, { "v", "3" } }, KontagentBinding.Events.Last().Value);

        // An empty st2 still keeps its slot in the name, giving Run__Day, but it is left out of
        // the dictionary; a level adds l instead of v.
        UpsightManager.CustomEventWithLevel("Won", "Run", 2, new Dictionary<string, string>(), "", "Day", true);
        Assert.Equal("Run__Day_Level: 2", FlurryAndroid.Events.Last().Name);
        Assert.Equal(new Dictionary<string, string> { { "st1", "Run" }, { "st3", "Day" }, { "l", "2" } }, KontagentBinding.Events.Last().Value);

        int flurry = FlurryAndroid.Events.Count;
        // This overload sends nothing to the Flurry list; its extra dictionary is serialized to
        // JSON under data, with level 4 as l and value 1 as v.
        UpsightManager.CustomEvent("Won", "Run", 1, 4, new Dictionary<string, string> { { "a", "x" }, { "b", "y" } });
        Assert.Equal(flurry, FlurryAndroid.Events.Count);
        Assert.Equal(new Dictionary<string, string> { { "st1", "Run" }, { "data", "{\"a\":\"x\",\"b\":\"y\"}" }, { "l", "4" }, { "v", "1" } }, KontagentBinding.Events.Last().Value);

        // An empty event key or a null st1 is rejected: no event is sent, and each logs one error.
        int sent = KontagentBinding.Events.Count, errors = Debug.Errors.Count;
        UpsightManager.CustomEvent("", "Run");
        UpsightManager.CustomEvent("Won", null);
        Assert.Equal(sent, KontagentBinding.Events.Count);
        Assert.Equal(errors + 2, Debug.Errors.Count);
    }

    [Fact]
    public void EveryplayIsReadyTheBlockerCoversTheBannerAndFromTheThirdRunADeathAsksForAnAd()
    {
        // A fixed banner height lets the blocker's scale be checked as 640 by 100 pixels divided
        // by pixels per unit.
        AdMobAndroid.BannerHeight = 100f;
        // Starting the stored run count at 1 means the first death below must not request an ad,
        // while the deaths in the reloaded runs after it do.
        typeof(Interface).GetField("_numOfRuns", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 1);
        Launch();
        Assert.True(Game.EveryplayReady);
        float ppu = ConversionManager.Instance.PixelsPerUnit;
        var blocker = Find<AdButtonBlocker>("AdBlocker").transform;
        Near(new Vector3(640 / ppu, 100 / ppu, 0), blocker.localScale);
        // The blocker sits at the bottom centre of the view, five units in front of the camera.
        Near(Scene.Camera.ViewportToWorldPoint(new Vector3(0.5f, 0, 5)), blocker.position);

        int asked = AdMobAndroid.Requests;
        Tap();
        Assert.True(Dead());
        Frames(2);
        Assert.Equal(asked, AdMobAndroid.Requests);

        // Each later run is tried once without fill and once with it, and the death must mark the
        // ad as loaded or as failed to match.
        foreach (bool fill in new[] { false, true })
        {
            AdMob.HasFill = fill;
            Application.LoadLevel(0);
            Frames(2);
            Tap();
            Assert.True(Dead());
            Frames(2);
            Assert.Equal(fill, Game.AdLoaded);
            Assert.Equal(!fill, Game.AdError);
        }
    }
    [Fact]
    public void LayoutFollowsTheViewWidthAndTheScreenEdges()
    {
        PlayerPrefs.SetInt("TotalRuns", 1);
        // Orthographic size 8 gives a view 16 units tall.
        Engine.LoadScene(() => { Scene.Build(); Scene.Camera.orthographicSize = 8f; });
        Frames(2);
        // The view is now 28.4 units wide on 1136 pixels.
        Assert.Equal(40f, ConversionManager.Instance.PixelsPerUnit, 3);
        Assert.Equal(28.4f / 21.3f, ConversionManager.Instance.WidthUnitConversion, 3);
        // k is the view width over 23.0714; anchored holders are scaled by it, and the edge holder
        // is shifted left by half of 23.0714 times k.
        float k = 28.4f / 23.0714f;

        var edge = Find<UIElementAnchor>().transform;
        var holder = edge.GetChild(0);
        var follow = Find<AnchorToScreen>().transform;
        var circle = Get<tk2dSprite>(ZoomTransitioner.Instance, "_sprite");
        var frame = circle.GetComponentInChildren<SpriteFramer>().transform;
        // The right-edge anchor must sit at viewport x 1.
        Assert.Equal(Scene.Camera.ViewportToWorldPoint(Vector3.one).x, edge.position.x, 3);
        Near(new Vector3(k, k, 1), holder.localScale);
        Assert.Equal(-23.0714f / 2 * k, holder.localPosition.x, 3);
        Near(new Vector3(k, k, 1), follow.GetChild(0).localScale);
        float f = circle.scale.x;
        Assert.True(f > 0.01f && f < 10f);
        // The framer sits one circle-scale to the right and takes the same scale, so it tracks the
        // zoom circle's size.
        Near(new Vector3(f, 0, 0), frame.localPosition);
        Near(new Vector3(f, f, 1), frame.localScale);
        Tap();
        Frames(30);
        var cam = Scene.Camera.transform.position;
        Assert.True(cam.x > 3f);
        // After the camera moves right, the follower sits 14.2 units (half the width) left of the
        // camera plus 1.65, 6 units up and 5 forward; with camera x 10 that is x -2.55.
        Near(new Vector3(cam.x - 14.2f + 1.65f, cam.y + 8 - 2, cam.z + 5), follow.position);

        // Eight gems spawned at height 50 each carry a randomized sparkle: both flip flags must
        // take both values, and all eight z rotations must differ.
        var sparkles = Enumerable.Range(0, 8).Select(i => ((GameObject)Object.Instantiate(Scene.GemPrefab, new Vector3(0, 50, 0), Quaternion.identity))
            .GetComponentInChildren<SpriteRandomizer>().GetComponent<tk2dSprite>()).ToList();
        Assert.Equal(2, sparkles.Select(s => s.FlipX).Distinct().Count());
        Assert.Equal(2, sparkles.Select(s => s.FlipY).Distinct().Count());
        Assert.Equal(8, sparkles.Select(s => s.transform.localEulerAngles.z).Distinct().Count());
    }

    [Fact]
    public void ZoomRunsWithItsSoundAndCallbacksAndASecondSoundPlaysOnAOneShot()
    {
        Launch();
        var zoom = ZoomTransitioner.Instance;
        bool zoomedOut = false, zoomedIn = false;
        // The callbacks are set right after Launch, while the opening zoom-out is still running,
        // so its completion is caught.
        zoom.OnZoomOut = () => zoomedOut = true;
        zoom.OnZoomIn = () => zoomedIn = true;
        Assert.True(zoom.Zooming);
        Assert.Equal("zoom_out", zoom.audio.clip.name);
        // The zoom-out must finish within one second and leaves the circle sprite scaled to 10.
        Assert.True(Until(() => zoomedOut, 1f));
        Assert.False(zoom.Zooming);
        Assert.Equal(10f, Get<tk2dSprite>(zoom, "_sprite").scale.x, 3);

        // The zoom-in starts its own clip, is still running after 20 frames, and ends with the
        // sprite at 0.01.
        zoom.ZoomIn();
        Assert.True(zoom.audio.isPlaying);
        Assert.Equal("zoom_in", zoom.audio.clip.name);
        Frames(20);
        Assert.True(zoom.Zooming && !zoomedIn);
        Assert.True(Until(() => zoomedIn, 1f));
        Assert.Equal(0.01f, Get<tk2dSprite>(zoom, "_sprite").scale.x, 3);

        var sound = SoundManager.Instance;
        // A second sound played while the first is playing goes to a child OneShotSound; that
        // child is destroyed within half a second while the long clip keeps playing on the
        // manager.
        sound.Play(RunScene.Clip("long", 1f));
        sound.Play(RunScene.Clip("short", 0.2f));
        var shot = sound.GetComponentInChildren<OneShotSound>();
        Assert.Equal("long", sound.audio.clip.name);
        Assert.Equal("short", shot.Source.clip.name);
        Assert.True(shot.Source.isPlaying);
        Assert.True(Until(() => shot == null, 0.5f));
        Assert.True(sound.audio.isPlaying);
    }

    [Fact]
    public void KeptManagersSurviveAReloadAndAnObjectLeavingTheViewIsDestroyed()
    {
        Launch();
        var music = OverworldSoundNoRestart.Instance;
        var sound = SoundManager.Instance;
        // Reloading level 0 must keep the same manager instances without adding copies, and the
        // music keeps playing.
        Application.LoadLevel(0);
        Frames(2);
        Assert.Same(music, OverworldSoundNoRestart.Instance);
        Assert.Same(sound, SoundManager.Instance);
        Assert.Equal(1, Count<OverworldSoundNoRestart>());
        Assert.Equal(1, Count<SoundManager>());
        Assert.True(music.audio.isPlaying);

        // A pop effect placed at the camera survives two frames; moved 20 units up, out of view,
        // it is destroyed within one frame.
        var pop = (GameObject)Object.Instantiate(Get<GameObject>(Scene.Wil, "_powerballPop"), Scene.Camera.transform.position, Quaternion.identity);
        Frames(2);
        Assert.True(pop != null);
        pop.transform.position += new Vector3(0, 20, 0);
        Frames(1);
        Assert.True(pop == null);
    }
}
