using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void TapStartsTheRunAndTheLevelIsBuiltAheadAndDisposedBehind()
    {
        Launch();
        var start = Scene.LevelBuilder.ActiveComponents.Peek();
        var prefabs = Get<LevelBuilder.LevelPrefabGroup[]>(Scene.LevelBuilder, "_prefabGroups").SelectMany(g => Get<LevelBuilder.LevelPrefabGroup.LevelPrefab[]>(g, "_prefabs")).Select(p => p.Prefab).ToArray();
        foreach (var prefab in prefabs) prefab.SetActive(false);
        Frames(30);
        Assert.Equal(GameState.New, Game.CurrentGameState);
        Assert.Equal(0f, Scene.Wil.transform.position.x, 2);

        Tap();
        Assert.Equal(GameState.InSession, Game.CurrentGameState);
        Frames(2);
        Assert.True(Scene.Wil.rigidbody2D.velocity.y < 1f, "the tap that starts the run is no jump");
        RunWithJumps(() => Scene.Wil.transform.position.x > 60f);

        Assert.Equal(7.5f, Scene.Wil.rigidbody2D.velocity.x);
        Assert.Equal(Scene.Wil.transform.position.x, Scene.Camera.transform.position.x, 3);
        Assert.True(start == null, "the start platform is disposed of once left behind");
        Assert.True(Scene.LevelBuilder.CurrentPoint.x >= Scene.Wil.transform.position.x + 39f);
        Assert.True(Scene.LevelBuilder.ActiveComponents.Peek().WorldEndPoint.x >= Scene.Wil.transform.position.x - 25f - 12f);
        Assert.All(Scene.LevelBuilder.ActiveComponents, c => Assert.True(c.gameObject.activeSelf, "a piece from a prefab stored inactive is shown"));
        Assert.All(prefabs, p => Assert.False(p.activeSelf, "the prefab itself is left as stored"));
        Assert.True(Time.timeScale > 1f);
        Assert.True(Game.SessionTime > 7f);
    }

    [Fact]
    public void TapWhileGroundedJumpsWithItsSound()
    {
        Launch();
        Tap();
        Frames(70);
        Assert.True(Scene.Wil.Grounded);

        Tap();
        Frames(3);
        Assert.True(Scene.Wil.rigidbody2D.velocity.y > 10f);
        Assert.True(Scene.Wil.audio.isPlaying);
        Assert.Equal("jump", Scene.Wil.audio.clip.name);
    }

    [Fact]
    public void PassingOverASpikeAwardsAPointInTheComboColourAndLandingResetsTheCombo()
    {
        Launch();
        SignInGoogle();
        var awarder = Scene.LevelBuilder.ActiveComponents.Peek().GetComponentInChildren<PointAwarder>();
        Tap();
        RunWithJumps(() => Game.Score >= 1);

        var levels = Get<PointComboLevel[]>(Scene.Wil, "_comboLevels");
        Assert.Equal(1, Game.Score);
        Assert.Equal(levels[0].Color, Get<tk2dSprite>(awarder, "_spikeSprite").color);
        Assert.True(Get<tk2dSprite>(awarder, "_pulseSprite").renderer.enabled);
        Assert.Equal(levels[0].Sound, awarder.audio.clip);
        Assert.True(awarder.audio.isPlaying);

        Assert.True(Until(() => Scene.Wil.Grounded));
        Assert.Same(levels[0], Scene.Wil.AwardPoint());
        Assert.Same(levels[1], Scene.Wil.AwardPoint());
        Assert.Equal(3, Game.Score);

        for (int i = 0; i < 3; i++) Scene.Wil.AwardPoint();
        Assert.DoesNotContain(Achievement.WhateverFloatsYourGoat.Id, PlayGameServices.UnlockedAchievements);
        var sixth = ((GameObject)Object.Instantiate(Scene.SpikePrefab)).GetComponentInChildren<PointAwarder>();
        sixth.SendMessage("OnTriggerEnter2D", Scene.Wil.collider2D);
        Assert.Contains(Achievement.WhateverFloatsYourGoat.Id, PlayGameServices.UnlockedAchievements);
    }
}

public class DeathTests : GameTest
{
    [Fact]
    public void RunningIntoASpikeKillsWilAndEndsTheRun()
    {
        Launch();
        Tap();
        Scene.Wil.AwardPoint();
        Assert.True(Until(() => Game.CurrentGameState == GameState.Dead));

        Assert.Equal("WilSplat", Get<GameObject>(Scene.Wil, "_normal").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        Assert.Equal("splat", SoundManager.Instance.audio.clip.name);
        Assert.Equal("spike_floor", Player.CauseOfDeath);
        Assert.Equal(new[] { "_StartPlatform", "FirstSpike" }, Player.DeathComponent);
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        Assert.False(Scene.EndOfRunMenu.activeSelf);
        Assert.True(Until(() => Scene.EndOfRunMenu.activeSelf, 3));
        Assert.Equal("death_music", GameSyncedMusic.Instance.audio.clip.name);
    }

    [Fact]
    public void TheDeathTypeFollowsHowWilMeetsTheHazard()
    {
        Launch();
        Tap();
        Scene.LevelBuilder.ActiveComponents.Peek().GetComponentInChildren<BoxCollider2D>().enabled = false;
        Assert.True(Until(() => Scene.Wil.IsDead));
        Assert.Equal("Fall", Player.CauseOfDeath);
        Assert.Equal("WilFall", Scene.Wil.Animator.CurrentClip.name);

        NewDevice();
        Launch();
        var wall = new GameObject("Wall");
        wall.layer = LayerMask.NameToLayer("Ground");
        wall.transform.position = new Vector3(9, 1);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        Tap();
        Assert.True(Until(() => Scene.Wil.IsDead));
        Assert.Equal("Smack_Wall", Player.CauseOfDeath);
        Assert.Equal("WilSplatFall", Scene.Wil.Animator.CurrentClip.name);

        NewDevice();
        Launch();
        Tap();
        Assert.True(Until(() => Scene.Wil.Grounded && Scene.Wil.transform.position.x > 8));
        Scene.Wil.transform.position = new Vector3(11, 2.1f);
        Scene.Wil.rigidbody2D.velocity = new Vector2(7.5f, 0);
        Assert.True(Until(() => Scene.Wil.IsDead, 1));
        Assert.Equal("WilFloorSpike", Scene.Wil.Animator.CurrentClip.name);
        Assert.True(Scene.Wil.rigidbody2D.isKinematic);
    }

    [Fact]
    public void TryAgainLogsTheRunZoomsInAndReloadsTheLevel()
    {
        Launch();
        Tap();
        Assert.True(Until(() => Scene.EndOfRunMenu.activeSelf));
        var before = Game;
        string seconds = Mathf.RoundToInt(Game.SessionTime).ToString();

        Press(Scene.TryAgain);
        Assert.Equal(GameState.Hidden, Game.CurrentGameState);
        Assert.True(ZoomTransitioner.Instance.Zooming);
        Assert.Contains(FlurryAndroid.Events, e => e.Name == "death_cause_spike_floor");
        Assert.Contains(FlurryAndroid.Events, e => e.Name == "death_component__StartPlatform" && e.Parameters["collider"] == "FirstSpike");
        var info = FlurryAndroid.Events.Single(e => e.Name == "run_info").Parameters;
        Assert.Equal(seconds, info["Time_Lasted"]);
        Assert.Equal("0", info["Score"]);

        Assert.True(Until(() => Game != before, 3));
        Assert.Equal(GameState.New, Game.CurrentGameState);
        Assert.Equal(2, Game.NumOfRuns);
        Assert.Equal(3, Game.TotalRuns);
    }

    [Fact]
    public void RangeNamesGroupTheRunsLengthAndScore()
    {
        Launch();
        var groups = new (string field, int data, string name)[]
        {
            ("_timeGrouping", 0, "_range_0-2"), ("_timeGrouping", 2, "_range_0-2"), ("_timeGrouping", 3, "_range_2-4"),
            ("_timeGrouping", 44, "_range_40-45"), ("_timeGrouping", 400, "_range_300-2147483647"),
            ("_scoreGrouping", 7, "_range_7"), ("_scoreGrouping", 31, "_range_30-35"), ("_scoreGrouping", -1, "_error_not_classifiable_in_dataRangeGroupings"),
        };
        foreach (var g in groups)
        {
            var grouping = Get<DataRangeGrouping>(Scene.TryAgain, g.field);
            grouping.data = g.data;
            Assert.Equal(g.name, typeof(TryAgain).GetMethod("RangeName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Scene.TryAgain, new object[] { grouping }));
        }
    }
}

public class LevelTests : GameTest
{
    static void SetDay(float day) { typeof(DayTimeTracker).GetProperty("Day").SetValue(DayTimeTracker.Instance, day); }

    GameObject SpikeAt(float x)
    {
        var spike = (GameObject)Object.Instantiate(Scene.SpikePrefab, new Vector3(x, 0), Quaternion.identity);
        Engine.NextFrame(() => spike.GetComponent<DeadlyObstacle>().AllSpikesInstantiated());
        return spike;
    }

    [Fact]
    public void ByMoonlightSpikesTurnToZombiesWhoseKillsSpillBlood()
    {
        Launch();
        SignInGoogle();
        Tap();
        Frames(30);
        Assert.True(DayTimeTracker.Instance.Day > 0);
        SetDay(0.5f);
        Frames(1);
        Assert.True(DayTimeTracker.Instance.MoonIsOut());
        Assert.Contains(Achievement.GoatsGoneWild.Id, PlayGameServices.UnlockedAchievements);
        var arm = SpikeAt(Scene.Wil.transform.position.x + 30).GetComponent<DeadlyObstacle>();
        var ground = Scene.LevelBuilder.ActiveComponents.Last().GetComponentInChildren<tk2dTiledSprite>();
        RunWithJumps(() => Scene.LevelBuilder.ActiveComponents.Last().GetComponentInChildren<tk2dTiledSprite>() != ground, 5);
        Assert.Equal("ground_zombie", Scene.LevelBuilder.ActiveComponents.Last().GetComponentInChildren<tk2dTiledSprite>().CurrentSprite.name);
        Assert.Equal(ZombieType.Arm, arm.ZType);
        Assert.Equal(DeathType.KillZombieArm, arm.ObstacleDeathType);

        arm.PAward.SendMessage("OnTriggerEnter2D", Scene.Wil.collider2D);
        Frames(20);
        Assert.Equal("zombieArmBone", arm.ObstacleSprite.CurrentSprite.name);
        Assert.True(arm.PAward.transform.childCount > 10);
        Assert.Equal(LayerMask.NameToLayer("Blood"), arm.PAward.transform.GetChild(5).gameObject.layer);

        SetDay(0.999f);
        Frames(5);
        Assert.Contains(Achievement.AintNobodyGoatTimeForDat.Id, PlayGameServices.UnlockedAchievements);
    }

    [Fact]
    public void AZombieArmDragsWilDown()
    {
        Launch();
        Tap();
        SetDay(0.5f);
        var arm = SpikeAt(9.5f).GetComponent<DeadlyObstacle>();
        var first = Scene.LevelBuilder.ActiveComponents.Peek().GetComponentInChildren<FirstSpike>();
        Frames(1);
        first.Init();
        first.PAward.SendMessage("OnTriggerEnter2D", Scene.Wil.collider2D);
        Frames(20);
        Assert.True(first.PAward.transform.childCount > 10, "the first spike turned zombie spills blood");
        Assert.True(Until(() => Scene.Wil.IsDead));
        Assert.Equal("Zombie_Arm_Floor", Player.CauseOfDeath);
        Assert.Equal("zombieHandDeath", arm.Anim.CurrentClip.name);
        Assert.Equal("zombieHandDeathLoop", Until(() => arm.Anim.CurrentClip.name != "zombieHandDeath", 2) ? arm.Anim.CurrentClip.name : "");
        Assert.False(Scene.Wil.Animator.renderer.enabled);
    }

    [Fact]
    public void SpikesInAClusterTakeTheirRolesByMoonlight()
    {
        Launch();
        Tap();
        SetDay(0.5f);
        Frames(1);
        var cluster = new[] { SpikeAt(30), SpikeAt(31), SpikeAt(32) }.Select(s => s.GetComponent<DeadlyObstacle>()).ToArray();
        Frames(10);
        Assert.Equal(new[] { SpikeClusterPosition.LeftEnd, SpikeClusterPosition.Middle, SpikeClusterPosition.RightEnd }, cluster.Select(s => s.ClusterPosition));
        Assert.Equal(new[] { ZombieType.Invisible, ZombieType.Body, ZombieType.Arm }, cluster.Select(s => s.ZType));
        Assert.Equal(new[] { DeathType.KillZombieInvisible, DeathType.KillZombieTorso, DeathType.KillZombieArm }, cluster.Select(s => s.ObstacleDeathType));
        Assert.False(cluster[0].renderer.enabled);
    }

    [Fact]
    public void TheLevelOffersOnlyPiecesThatFitTheFloorHeightWeightedByDifficulty()
    {
        Launch();
        var groups = Get<LevelBuilder.LevelPrefabGroup[]>(Scene.LevelBuilder, "_prefabGroups");
        System.Func<float, float, string[]> offered = (difficulty, y) =>
        {
            var options = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, GameObject>>();
            foreach (var g in groups) g.PopulateOptions(difficulty, y, options);
            return options.Select(o => o.Value.name + ":" + o.Key).ToArray();
        };
        Assert.Contains("StepUp:0.5", offered(0, 0));
        Assert.Contains("Flat:1", offered(0, 0));
        Assert.Contains("Flat:0.5", offered(1, 0));
        Assert.DoesNotContain(offered(0, 3), o => o.StartsWith("StepUp"));
        Assert.DoesNotContain(offered(0, -3), o => o.StartsWith("StepDown"));
        Assert.Contains(offered(0, 3), o => o.StartsWith("StepDown"));
    }

    [Fact]
    public void PiecesAreToldTheDifficulty()
    {
        Launch();
        var groups = Get<LevelBuilder.LevelPrefabGroup[]>(Scene.LevelBuilder, "_prefabGroups");
        var prefabs = groups.SelectMany(g => Get<LevelBuilder.LevelPrefabGroup.LevelPrefab[]>(g, "_prefabs")).Select(p => p.Prefab).ToArray();
        var choice = (GameObject)Object.Instantiate(prefabs.Single(p => p.name == "SpikeOrGem"));
        var spikes = (GameObject)Object.Instantiate(prefabs.Single(p => p.name == "Spikes"));
        choice.SendMessage("SetToDifficulty", 1f);
        spikes.SendMessage("SetToDifficulty", 1f);
        Frames(20);
        Assert.Equal(1, new[] { "EnabledSpike", "Gem" }.Count(n => choice.GetComponentsInChildren<Transform>().Any(t => t.gameObject.name == n)));
        var spawned = spikes.GetComponentsInChildren<DeadlyObstacle>();
        Assert.Contains(spawned.Length, new[] { 1, 3 });
        Assert.All(spawned, s => Assert.True(Get<bool>(s, "_allDoneInstantiating")));
    }
}

public class JumpTests : GameTest
{
    [Fact]
    public void OnTheFirstRunTheTutorialStopsWilUntilATapSetsHimJumping()
    {
        Launch(firstTime: true);
        Tap();
        Assert.True(Until(() => Game.CurrentGameState == GameState.Hidden));
        Assert.Equal(PlayerState.Stopped, Scene.Wil.CurrentPlayerState);
        Assert.True(Scene.TutorialParent.transform.GetChild(0).gameObject.activeSelf);
        Frames(30);
        float x = Scene.Wil.transform.position.x;
        Frames(10);
        Assert.Equal(x, Scene.Wil.transform.position.x, 3);

        Tap();
        Assert.True(Scene.TutorialParent == null);
        Assert.Equal(GameState.InSession, Game.CurrentGameState);
        Assert.Equal(PlayerState.Normal, Scene.Wil.CurrentPlayerState);
        Assert.True(Scene.Wil.rigidbody2D.velocity.y > 10f);
        Assert.True(Until(() => Game.Score == 1, 2));
    }

    [Fact]
    public void ATapJustBeforeLandingJumpsOnLandingButNotOneLongBefore()
    {
        Launch();
        Tap();
        Assert.True(Until(() => Scene.Wil.rigidbody2D.velocity.y < 0 && Scene.Wil.transform.position.y < 1.2f));
        Input.Tap();
        Assert.True(Until(() => Scene.Wil.rigidbody2D.velocity.y > 10f, 0.15f));

        Assert.True(Until(() => Scene.Wil.rigidbody2D.velocity.y <= 0));
        Tap();
        Assert.True(Until(() => Scene.Wil.Grounded));
        Frames(10);
        Assert.True(Scene.Wil.Grounded);
    }
}
