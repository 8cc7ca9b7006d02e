/*
 * Checks play in the example level: walking, input from stream controls, hazard deaths and
 * respawns, the goal sequence into the next level, and the mode in which one death reloads the
 * level. Tests hold keys or write StreamerBotEventManager statics, then advance frames or seconds.
 * They then read PlayerMovement fields, animator parameters, StatisticsManager counters and the
 * list of loaded scenes.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void HoldingDWalksTheAxisUpAtThreePerSecondAndReleasingBringsItBack()
    {
        StartExample();
        PlayerMovement player = Player(1);

        Engine.Hold(KeyCode.D);
        // At 60 frames per second, 10 frames are one sixth of a second, so an axis rising at 3 per
        // second reaches about 0.5. By 30 frames it would be 1.5 but is held at 1, and 30 frames
        // after release it is back to 0.
        Engine.Frame(10);
        Assert.InRange(player.virtualAxisX, 0.45f, 0.55f);
        Engine.Frame(20);
        Assert.Equal(1f, player.virtualAxisX);
        Assert.Equal(player.walkSpeed, player.body.linearVelocity.x, 3);
        Assert.True(player.transform.position.x > 2.5f);

        Engine.Hold();
        Engine.Frame(30);
        Assert.Equal(0f, player.virtualAxisX);
    }

    [Fact]
    public void TheStreamControlsWalkAndJumpInsteadOfTheKeys()
    {
        StartExample();
        // With stream controls on, the horizontal static overrides the held D key, which gives an
        // axis of -1 and moves player 1 left.
        StreamerBotEventManager.usingStreamControls = true;
        StreamerBotEventManager.horizontal = -1;
        Engine.Hold(KeyCode.D);
        Engine.Frame(30);
        Assert.Equal(-1f, Player(1).virtualAxisX);
        Assert.True(Player(1).transform.position.x < 1.5f);

        StreamerBotEventManager.horizontal = 0;
        StreamerBotEventManager.jump = 1;
        // jump and jumpLastFrame are both 1 for three frames, then jumpLastFrame drops to 0. Ten
        // frames later the player is above y 1.
        StreamerBotEventManager.jumpLastFrame = 1;
        Engine.Frame(3);
        StreamerBotEventManager.jumpLastFrame = 0;
        Engine.Frame(10);
        Assert.True(Player(1).transform.position.y > 1f);
    }

    [Fact]
    public void AHazardKillsAndTheDeathClipRespawnsThePlayerWithOneMoreDeath()
    {
        StartExample();
        PlayerMovement player = Player(2);
        Animator animator = player.GetComponent<Animator>();

        Engine.Hold(KeyCode.A);
        // Holding A walks player 2 left until it dies; FramesUntil gives up after 600 frames.
        Assert.True(FramesUntil(() => animator.GetBool("respawning")));
        Engine.Hold();
        Engine.Frame();
        FragmentLauncher fragments = Object.FindFirstObjectByType<FragmentLauncher>();
        Vector3 deathPlace = fragments.transform.position;
        Engine.Frame(5);
        // ResetFragments puts the pieces back, and child 3 returns to the spot where the fragments
        // were created.
        fragments.ResetFragments();
        Assert.Equal(deathPlace, fragments.transform.GetChild(3).position);

        Engine.Seconds(1.5f);
        // 1.5 seconds later the death clip has respawned player 2 at (0, 0.45) and counted one
        // death. After 3 more seconds the fragments are gone.
        Assert.Equal(1, StatisticsManager.levelDeaths);
        Assert.Equal(0f, player.transform.position.x, 3);
        Assert.Equal(0.45f, player.transform.position.y, 2);
        Assert.False(animator.GetBool("respawning"));

        Engine.Seconds(3f);
        Assert.Null(Object.FindFirstObjectByType<FragmentLauncher>());
    }

    [Fact]
    public void PlayersOnEveryGoalEndTheLevelAndTheFadeLoadsTheNextSceneBesideTheStatistics()
    {
        StartExample();
        StatisticsManager.levelDeaths = 3;
        Player(1).transform.position = new Vector2(10, 0.45f);
        // Both players now stand on goals, so within three frames the level end starts: player 1
        // is magnetized and its sprite animator shows the falling state.
        Player(2).transform.position = new Vector2(8, 0.45f);
        Engine.Frame(3);

        Assert.True(Object.FindFirstObjectByType<LevelEnd>().ending);
        Assert.True(Player(1).magnetized);
        Assert.Equal((int)PlayerMovement.MovementState.falling, Player(1).transform.GetChild(0).GetComponent<Animator>().GetInteger("state"));
        Engine.Seconds(1.9f);
        // At 1.9 seconds the statistics scene is loaded beside Level 1.1. 1.2 seconds later Level
        // 1.2 has taken Level 1.1's place, the death count of 3 is reset, and the new level's name
        // is saved.
        Assert.Equal("Level 1.1, Statistics Manager Scene", LoadedScenes());

        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());
        Assert.Equal(0, StatisticsManager.levelDeaths);
        Assert.Equal("Level 1.2", StatisticsManager.PlayerPrefs.GetString("currentLevel"));
    }

    [Fact]
    public void WithOneDieAllDieADeathSlowsTimeZoomsOnThePlayerAndReloadsTheLevel()
    {
        // Turns on one-die-all-die for the Players object in this level only.
        StartLevelWith(() => GameObject.Find("Players").GetComponent<OneDieAllDie>().oneDieAllDie = true);
        PlayerMovement before = Player(2);
        Engine.Hold(KeyCode.A);
        Assert.True(FramesUntil(() => before.GetComponent<Animator>().GetBool("respawning")));
        Engine.Hold();
        Engine.Frame(20);

        CameraFollow camera = Object.FindFirstObjectByType<CameraFollow>();
        Assert.True(camera.zoom);
        // The camera zooms towards the death place, about 5 units left, while the fade runs and
        // time is slowed.
        Assert.InRange(camera.zoomTarget.x, -6f, -4.5f);
        Assert.Equal(FadeControl.FadeState.fadingOut, Object.FindFirstObjectByType<FadeControl>().state);
        Assert.True(Time.timeScale < 1f);

        Engine.Seconds(2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());
        // The reload creates a new player 2 and the death count is 1. Two frames later time runs
        // at normal speed again.
        Assert.NotSame(before, Player(2));
        Assert.Equal(1, StatisticsManager.levelDeaths);
        Engine.Frame(2);
        Assert.Equal(1f, Time.timeScale);
    }
}
