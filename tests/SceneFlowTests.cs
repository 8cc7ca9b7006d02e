/*
 * Tests scene changes through FadeControl and SceneLoader. Exit chooses a destination on the
 * scene's FadeControl, makes sure a fade-out happens, and then waits 1.2 seconds for the fade and
 * load. LoadedScenes is compared with a comma-joined list in which the persistent Statistics
 * Manager Scene stays loaded next to the current scene. Several destinations read static fields or
 * saved prefs, and each test sets these before it asks for the exit.
 */
using System;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SceneFlowTests : GameTest
{
    static void Exit(Action<FadeControl> choose)
    {
        FadeControl fade = Object.FindFirstObjectByType<FadeControl>();
        choose(fade);
        // If the fade is still fadingIn after the choice, FadeOut is called to leave the scene. A
        // fade that has already left that state is left alone.
        if (fade.state == FadeControl.FadeState.fadingIn) fade.FadeOut();
        Engine.Seconds(1.2f);
    }

    [Fact]
    public void NBAndRSkipGoBackAndRestartALevel()
    {
        StartExample();
        // N skips forward, B goes back and R reloads the same level. Player(1) being a new object
        // is what proves the reload happened.
        Tap(KeyCode.N);
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());
        // Skipping records 3600 as finalTime, the same value the pause menu's Next records.
        Assert.Equal(3600f, StatisticsManager.PlayerPrefs.GetFloat("finalTime"));

        Tap(KeyCode.B);
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());

        PlayerMovement before = Player(1);
        Tap(KeyCode.R);
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());
        Assert.NotSame(before, Player(1));
    }

    [Fact]
    public void EveryExitTargetLoadsItsSceneAndTheStatisticsSceneStaysOnce()
    {
        Scenes.AddAll();
        AddPlainScenes("Title Screen", "Credits", "Chapter Select", "Changelog", "Statistics", "Demolition Simulator");
        Engine.Start(0);
        Engine.Frame();

        // Each pair is a destination choice and the scene it must load, and some choices first set
        // the values they read. levelSelected 2 with chapter 1 gives Level 1.2. currentLevel feeds
        // the newest-chapter exit. sceneCameFrom 1 gives Level 1.2. SetExitToSpecified(2) gives
        // Chapter 1.
        var exits = new (Action<FadeControl> choose, string scene)[]
        {
            (f => f.SetExitToNext(), "Level 1.2"),
            (f => f.SetExitToPrevious(), "Level 1.1"),
            (f => f.SetExitToThis(), "Level 1.1"),
            (f => f.FadeOutToTitle(), "Title Screen"),
            (f => f.FadeOutToCredits(), "Credits"),
            (f => f.SetExitToChapterSelect(), "Chapter Select"),
            (f => { LevelSelect.levelSelected = 2; f.SetExitToChapter(1); }, "Level 1.2"),
            (f => f.SetExitToChapter1(), "Level 1.1"),
            (f => f.SetExitToChangelog(), "Changelog"),
            (f => { StatisticsManager.PlayerPrefs.SetString("currentLevel", "Level 1.2"); f.SetExitToNewestChapter(); }, "Level 1.2"),
            (f => f.SetExitToStatistics(), "Statistics"),
            (f => f.SetExitToDemolition(), "Demolition Simulator"),
            (f => { StatisticsManager.PlayerPrefs.SetInt("sceneCameFrom", 1); f.SetExitToSceneCameFrom(); }, "Level 1.2"),
            (f => f.SetExitToSpecified(2), "Chapter 1"),
            (f => f.SetExitToBasedOnName("Credits"), "Credits"),
        };
        foreach (var (choose, scene) in exits)
        {
            Exit(choose);
            Assert.Equal("Statistics Manager Scene, " + scene, LoadedScenes());
        }
        // levelSelected ends at 1 although it was set to 2 along the way, so one of the later
        // exits resets it.
        Assert.Equal(1, LevelSelect.levelSelected);
    }

    [Fact]
    public void MinusOneQuitsAndMinusTwoUnloadsTheActiveScene()
    {
        StartExample();
        // -2 unloads the active level and leaves only the statistics scene loaded.
        Exit(f => f.SetExitToSpecified(-2));
        Assert.Equal("Statistics Manager Scene", LoadedScenes());

        // The engine reset does not clear the loader's static flag, so it is cleared here so the
        // next StartExample loads the statistics scene again. The data path sends saves to
        // saveFolder.
        Engine.Reset();
        StatisticsManagerSceneLoader.statisticsManagerSceneLoaded = false;
        Engine.SetDataPath(saveFolder);
        StartExample();
        // Quitting must write timeSpentInLevels to Save 1.json. The saved value may grow past 12.5
        // during the fade, which is why the range reaches 14.
        StatisticsManager.timeSpentInLevels = 12.5f;
        Exit(f => f.SetExitToQuit());
        Assert.True(Engine.HasQuit);
        Assert.InRange(new JSONPlayerPrefs(saveFolder + "/Save 1.json").GetFloat("timeSpentInLevels"), 12.5f, 14f);
    }

    [Fact]
    public void TheLoaderShowsProgressAndActivatesItsSceneAfterFadingOut()
    {
        Scenes.AddAll();
        Engine.AddScene("Loading", () =>
        {
            Scenes.Chapter();
            GameObject screen = Scenes.Make("Loading Screen");
            Scenes.Make("Bar", screen.transform).AddComponent<Slider>();
            Scenes.Text("Percent", screen.transform);
            var loader = Scenes.Make("Loader").AddComponent<SceneLoader>();
            loader.sceneToLoad = "Level 1.2";
            loader.loadingScreen = screen;
            loader.unloadSceneAfterLoad = true;
        });
        Engine.Start(4);
        // Within six frames the load text reads 100% and the slider is past 0.4, but Level 1.2 is
        // not yet among the loaded scenes.
        Engine.Frame(6);
        Assert.Equal("Loading, Statistics Manager Scene", LoadedScenes());
        Assert.Equal("100%", Find<TextMeshProUGUI>("Percent").text);
        Assert.True(Find<Slider>("Bar").value > 0.4f);

        // After the fade-out the loader activates Level 1.2, and because unloadSceneAfterLoad is
        // set, the Loading scene is gone.
        Engine.Seconds(1.5f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());
    }

    [Fact]
    public void WithoutFullAccessChapterFourIsReplacedByPurchasePlease()
    {
        Scenes.AddAll();
        Engine.AddScene("Level 4.1", () => Scenes.Level(false));
        Engine.AddScene("Purchase Please", () =>
        {
            Scenes.Chapter();
            var chooser = Scenes.Make("Chooser").AddComponent<PurchasePleaseScreenChooser>();
            chooser.purchasePlease = Scenes.Make("Purchase");
            chooser.endOfDemo = Scenes.Make("End Of Demo");
            chooser.whyAreYouHere = Scenes.Make("Why Are You Here");
        });
        Engine.Start(0);
        Engine.Frame();

        // With demo set, asking for Level 4.1 leads to Purchase Please, which shows the End Of
        // Demo object and not Why Are You Here. With demo cleared, the level loads directly.
        StatisticsManager.demo = true;
        Exit(f => f.SetExitToBasedOnName("Level 4.1"));
        Engine.Frame(2);
        Assert.Equal("Statistics Manager Scene, Purchase Please", LoadedScenes());
        Assert.NotNull(GameObject.Find("End Of Demo"));
        Assert.Null(GameObject.Find("Why Are You Here"));

        StatisticsManager.demo = false;
        Exit(f => f.SetExitToBasedOnName("Level 4.1"));
        Engine.Frame(2);
        Assert.Equal("Statistics Manager Scene, Level 4.1", LoadedScenes());
    }
}
