using System.IO;
using StandIn;
using UnityEngine;

/// <summary>A fresh run for each test: the engine reset, a new save folder and the game's statics back to their start.</summary>
public abstract class GameTest
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());

    protected GameTest()
    {
        Engine.Reset();
        Engine.SetDataPath(saveFolder);
        StatisticsManagerSceneLoader.statisticsManagerSceneLoaded = false;
        StatisticsManager.initialLoad = true;
        StatisticsManager.levelDeaths = 0;
        StatisticsManager.demo = false;
        FadeControl.timeScale = 1f;
        FadeControl.timeInLevel = 0f;
        PauseMenuManager.eatInput = false;
        LevelSelect.levelSelected = 1;
        MobileControlsController.rawMobileAxis = 0f;
        MobileControlsController.mobileJump = 0f;
        MobileControlsController.mobileJumpPressedThisFrame = 0f;
        MobileControlsController.mobileMagnet = false;
        MobileControlsController.mobileMagnetHeldDown = false;
        StreamerBotEventManager.usingStreamControls = false;
        StreamerBotEventManager.horizontal = StreamerBotEventManager.jump = StreamerBotEventManager.jumpLastFrame = 0f;
    }

    /// <summary>The example's build list with "Level 1.1" loaded and one frame run.</summary>
    protected void StartExample(int buildIndex = 0)
    {
        Scenes.AddAll();
        Engine.Start(buildIndex);
        Engine.Frame();
    }

    /// <summary>The example's scenes with "Level 1.1" built without its collectible, plus extra, then loaded and one frame run.</summary>
    protected void StartLevelWith(System.Action extra)
    {
        Engine.AddScene("Level 1.1", () => { Scenes.Level(false); extra(); });
        Engine.AddScene("Level 1.2", () => Scenes.Level(false));
        Engine.AddScene("Chapter 1", Scenes.Chapter);
        Engine.AddScene("Statistics Manager Scene", Scenes.Statistics);
        Engine.Start(0);
        Engine.Frame();
    }

    /// <summary>Scenes at the end of the build list that hold only a statistics loader and a Fade.</summary>
    protected static void AddPlainScenes(params string[] names)
    {
        foreach (string name in names) Engine.AddScene(name, Scenes.Chapter);
    }

    /// <summary>Holds a key for some frames, then lets it go.</summary>
    protected static void Tap(KeyCode key, int frames = 1)
    {
        Engine.Hold(key);
        Engine.Frame(frames);
        Engine.Hold();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static PlayerMovement Player(int number) => Find<PlayerMovement>("Player " + number);

    protected static string LoadedScenes()
    {
        var names = new string[UnityEngine.SceneManagement.SceneManager.sceneCount];
        for (int i = 0; i < names.Length; i++) names[i] = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name;
        return string.Join(", ", names);
    }

    /// <summary>Runs frames until the condition holds, at most max frames; true if it came to hold.</summary>
    protected static bool FramesUntil(System.Func<bool> condition, int max = 600)
    {
        for (int i = 0; i < max; i++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }
}
