/*
 * Drives the in-game debug console with simulated key presses and typing, then checks what it
 * prints, the prefs it saves and the scenes it loads. OpenConsole starts the example level and
 * opens the console with one frame of backquote. Each test then types commands that end in a
 * newline. Output returns all of the console's text, so the assertions look for substrings of
 * everything printed so far.
 */
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ConsoleTests : GameTest
{
    static string Output() => DebugConsole.current.consoleText.text;

    void OpenConsole()
    {
        StartExample();
        // Backquote is held for exactly one frame and then released, so the console sees one press
        // rather than a held key.
        Engine.Hold(KeyCode.BackQuote);
        Engine.Frame();
        Engine.Hold();
    }

    [Fact]
    public void BackquoteOpensTheConsoleAndTypedPrefCommandsRun()
    {
        OpenConsole();
        Assert.True(DebugConsole.current.GetComponent<Animator>().GetBool("active"));
        Assert.Same(DebugConsole.current.consoleInputField.gameObject, EventSystem.current.currentSelectedGameObject);

        Engine.Type("pref set int testValue 5\n");
        Assert.Equal(5, StatisticsManager.PlayerPrefs.GetInt("testValue"));
        Engine.Type("pref get int testValue\n");
        // The console echoes each command after a ">" and then prints its result, and the input
        // field is empty again once the command has run.
        Assert.Contains(">pref get int testValue\n5\n", Output());
        Assert.Equal("", DebugConsole.current.consoleInputField.text);

        Engine.Type("pref delete testValue\n");
        Assert.False(StatisticsManager.PlayerPrefs.HasKey("testValue"));
    }

    [Fact]
    public void WrongInputGetsTheHelpOrTheCodesMessage()
    {
        OpenConsole();
        Engine.Type("pref set int fullGameAccess 1\n");
        Assert.Contains("Nice try ;)", Output());
        Assert.False(StatisticsManager.PlayerPrefs.HasKey("fullGameAccess"));
        Engine.Type("pref get int missing\n");
        Assert.Contains("Pref missing does not exist", Output());
        Engine.Type("pref set number x 1\n");
        Assert.Contains("Unknown pref type or incorrect format.", Output());
        Engine.Type("scene load Nowhere\n");
        Assert.Contains("No such scene. [Name: Nowhere]", Output());
        Engine.Type("scene load 99\n");
        Assert.Contains("No such scene. [Build index: 99]", Output());
        Engine.Type("pref\n");
        Assert.Contains("pref <command> <type> <prefName> [<value>]", Output());
        Engine.Type("dance now\n");
        Assert.Contains("Synchronous Debug Console", Output());

        Engine.Type("clear\n");
        // After clear only a newline, a space and a newline remain, so every earlier message is
        // gone.
        Assert.Equal("\n \n", Output());
    }

    [Fact]
    public void SceneLoadFadesToTheSceneByIndexOrName()
    {
        OpenConsole();
        Engine.Type("scene load 1\n");
        Assert.Contains("Loading scene 1: Level 1.2.", Output());
        // 1.2 seconds covers the fade before the load, and the statistics scene stays loaded
        // beside the new level.
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());

        Engine.Type("scene load Level 1.1\n");
        // Loading by name reports the build index it found (0 here) and quotes the name, unlike
        // the by-index form above.
        Assert.Contains("Loading scene 0: \"Level 1.1\".", Output());
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());
    }
}
