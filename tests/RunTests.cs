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
        Frames(30);
        Assert.Equal(GameState.New, Game.CurrentGameState);
        Assert.Equal(0f, Scene.Wil.transform.position.x, 2);

        Tap();
        Assert.Equal(GameState.InSession, Game.CurrentGameState);
        RunWithJumps(() => Scene.Wil.transform.position.x > 60f);

        Assert.Equal(7.5f, Scene.Wil.rigidbody2D.velocity.x);
        Assert.Equal(Scene.Wil.transform.position.x, Scene.Camera.transform.position.x, 3);
        Assert.True(start == null, "the start platform is disposed of once left behind");
        Assert.True(Scene.LevelBuilder.CurrentPoint.x >= Scene.Wil.transform.position.x + 39f);
        Assert.True(Scene.LevelBuilder.ActiveComponents.Peek().WorldEndPoint.x >= Scene.Wil.transform.position.x - 25f - 12f);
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
    }
}
