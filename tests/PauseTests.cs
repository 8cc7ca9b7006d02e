/*
 * Exercises the pause menu by driving the StandIn engine harness: each test starts a scene, taps
 * keys or invokes menu buttons, then advances frames or seconds. It then checks the menu flag,
 * time scale, cursor, animator state, loaded scenes and player positions. Press pairs one tap with
 * one frame, so the menu can react before the caller asserts. Menu looks the manager up again on
 * each call, because a scene load swaps in a new menu object.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseTests : GameTest
{
    static PauseMenuManager Menu() => Object.FindFirstObjectByType<PauseMenuManager>();

    static void Press(KeyCode key)
    {
        // The frame that follows the tap gives the menu its update before any assertion runs.
        Tap(key);
        Engine.Frame();
    }

    [Fact]
    public void EscapeTogglesPauseWithTimeAndCursor()
    {
        StartExample();
        Assert.False(Cursor.visible);

        Press(KeyCode.Escape);
        Assert.True(Menu().paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.Equal((int)PauseMenuManager.PauseState.Paused, Menu().GetComponent<Animator>().GetInteger("state"));
        // With the time scale at zero, thirty frames of holding D must leave player 1's x
        // unchanged, which shows that movement stops while paused.
        float x = Player(1).transform.position.x;
        Engine.Hold(KeyCode.D);
        Engine.Frame(30);
        Assert.Equal(x, Player(1).transform.position.x);

        Press(KeyCode.Escape);
        Assert.False(Menu().paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Cursor.visible);

        // Losing window focus alone, with no key press, is expected to pause the game again.
        Engine.Focus(false);
        Engine.Frame();
        Assert.True(Menu().paused);
    }

    [Fact]
    public void PreviousIsOffOnAChaptersFirstLevelAndNextNeedsFiveDeaths()
    {
        StartExample();
        Assert.False(Menu().previousLevelButton.interactable);
        // Four deaths leave Next disabled and five enable it, so the threshold is exactly five. A
        // frame runs after each change so the menu reads the counter again.
        StatisticsManager.levelDeaths = 4;
        Engine.Frame();
        Assert.False(Menu().nextButton.interactable);
        StatisticsManager.levelDeaths = 5;
        Engine.Frame();
        Assert.True(Menu().nextButton.interactable);

        Press(KeyCode.Escape);
        Menu().nextButton.onClick.Invoke();
        // 1.2 seconds covers the fade and the scene swap, and the persistent statistics scene
        // stays loaded next to the new level.
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());
        // Skipping forward from the menu is expected to record 3600 as the final time.
        Assert.Equal(3600f, StatisticsManager.PlayerPrefs.GetFloat("finalTime"));
        Assert.True(Menu().previousLevelButton.interactable);
        // Leaving through a menu button must restore normal time, even though the menu was open
        // when the button was used.
        Assert.Equal(1f, Time.timeScale);

        Press(KeyCode.Escape);
        Menu().previousLevelButton.onClick.Invoke();
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());
    }

    [Fact]
    public void RestartAndTitleFadeToTheirScenes()
    {
        Scenes.AddAll();
        Engine.AddScene("Title Screen", () => Scenes.Make("Title"));
        Engine.Start(0);
        Engine.Frame();
        PauseMenuManager first = Menu();
        Press(KeyCode.Escape);
        first.FadeOutToThis();
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());
        Assert.NotSame(first, Menu());

        Press(KeyCode.Escape);
        Menu().FadeOutToTitle();
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Title Screen", LoadedScenes());
    }

    [Fact]
    public void TheJumpPressAfterClosingTheMenuIsEatenOnce()
    {
        StartExample();
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);

        Press(KeyCode.Space);
        Engine.Frame(5);
        // The first jump after the menu closes is swallowed: player 1 stays at ground height 0.45
        // and eatInput is still set. Only the second press lifts both players above 1.
        Assert.Equal(0.45f, Player(1).transform.position.y, 2);
        Assert.True(PauseMenuManager.eatInput);

        Press(KeyCode.Space);
        Engine.Frame(5);
        Assert.True(Player(1).transform.position.y > 1f);
        Assert.True(Player(2).transform.position.y > 1f);
    }
}
