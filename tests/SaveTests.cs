using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void ValuesKeepTheirTypeAcrossASaveAndReload()
    {
        // A fresh random folder keeps each run from reading another run's file.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Save 1.json");
        var prefs = new JSONPlayerPrefs(path);
        prefs.SetInt("currentChapter", 3);
        prefs.SetFloat("ch1time", 61.25f);
        prefs.SetString("currentLevel", "Level 1.2");
        prefs.Save();

        var reloaded = new JSONPlayerPrefs(path);
        Assert.Equal(3, reloaded.GetInt("currentChapter"));
        Assert.Equal(61.25f, reloaded.GetFloat("ch1time"));
        Assert.Equal("Level 1.2", reloaded.GetString("currentLevel"));
        // A key saved as an int reads as 0 through GetFloat, so each value is fetched only by the
        // type it was saved with.
        Assert.Equal(0f, reloaded.GetFloat("currentChapter"));
        // A missing key returns the default that is passed in.
        Assert.Equal(7, reloaded.GetInt("missing", 7));
        Assert.Equal("", reloaded.GetString("missing"));
        Assert.False(reloaded.HasKey("missing"));
    }
}

public class StatisticsTests : GameTest
{
    /// <summary>
    /// Reads the file again on every call, so only values already written to disk are seen.
    /// </summary>
    JSONPlayerPrefs Saved() => new JSONPlayerPrefs(Path.Combine(saveFolder, "Save 1.json"));

    [Fact]
    public void AChapterRunIsTimedRecordedUnlockedAndKeptAcrossRuns()
    {
        StartExample();
        JSONPlayerPrefs save = Saved();
        // The first start writes these defaults, and ten zero digits of collectibles per level.
        Assert.Equal(1, save.GetInt("converted"));
        Assert.Equal(1, save.GetInt("settingAudioOn"));
        Assert.Equal(0, save.GetInt("settingMobile"));
        Assert.Equal("0000000000", save.GetString("ch12collectibles"));
        Assert.True(Find<StatisticsManager>("Statistics Manager").timerInProgress);

        Engine.Seconds(2f);
        // About 2 s must already be on disk while the level is still running.
        Assert.InRange(Saved().GetFloat("timeSpentInLevels"), 1.9f, 2.1f);
        FadeControl fade = UnityEngine.Object.FindFirstObjectByType<FadeControl>();
        // Index 2 leads to the Chapter 1 scene, and the fade takes about 1.2 s, so finalTime comes
        // to 3 to 3.5 s.
        fade.SetExitToSpecified(2);
        fade.FadeOut();
        Engine.Seconds(1.2f);
        Engine.Quit();

        save = Saved();
        Assert.InRange(save.GetFloat("finalTime"), 3f, 3.5f);
        Assert.Equal(save.GetFloat("finalTime"), save.GetFloat("ch1time"));
        Assert.Equal(2, save.GetInt("currentChapter"));
        Assert.Equal("Level 2.1", save.GetString("currentLevel"));
        Assert.InRange(save.GetFloat("timeSpentInLevels"), 3f, 3.5f);

        // The static loaded flag must be cleared, or the statistics scene is not loaded again and
        // the file is not reread.
        Engine.Reset();
        Engine.SetDataPath(saveFolder);
        StatisticsManagerSceneLoader.statisticsManagerSceneLoaded = false;
        StartExample();
        Assert.InRange(StatisticsManager.PlayerPrefs.GetFloat("ch1time"), 3f, 3.5f);
        Assert.InRange(StatisticsManager.timeSpentInLevels, 3f, 3.6f);
    }

    [Fact]
    public void SkippingAChaptersFirstLevelKeepsItsChapterTime()
    {
        StartExample();
        StatisticsManager.PlayerPrefs.SetFloat("ch1time", 50f);
        // N skips the level, which records a finalTime of at least 3600, yet the stored ch1time of
        // 50 must survive.
        Tap(UnityEngine.KeyCode.N);
        Engine.Seconds(1.2f);
        Player(1).transform.position = new UnityEngine.Vector2(10, 0.45f);
        Player(2).transform.position = new UnityEngine.Vector2(8, 0.45f);
        Engine.Seconds(3.5f);

        Assert.Equal("Statistics Manager Scene, Chapter 1", LoadedScenes());
        Assert.Equal(50f, StatisticsManager.PlayerPrefs.GetFloat("ch1time"));
        Assert.True(StatisticsManager.PlayerPrefs.GetFloat("finalTime") >= 3600f);
    }

    [Fact]
    public void LegacyPrefsAreConvertedOnceByTypeAndThenDeleted()
    {
        // Legacy prefs of each type are copied once on start and then removed from the old store.
        UnityEngine.PlayerPrefs.SetFloat("ch1time", 100f);
        UnityEngine.PlayerPrefs.SetFloat("ch2time", 3600f);
        UnityEngine.PlayerPrefs.SetString("currentLevel", "Level 1.2");
        UnityEngine.PlayerPrefs.SetInt("currentChapter", 3);
        UnityEngine.PlayerPrefs.SetInt("seenEndScreen", 0);
        StartExample();
        Engine.Quit();

        JSONPlayerPrefs save = Saved();
        Assert.Equal(100f, save.GetFloat("ch1time"));
        Assert.Equal(3, save.GetInt("currentChapter"));
        Assert.Equal(0, save.GetInt("seenEndScreen"));
        Assert.True(save.HasKey("seenEndScreen"));
        Assert.False(UnityEngine.PlayerPrefs.HasKey("ch1time"));

        Engine.Reset();
        // The converted flag stops a second conversion, so this legacy value of 5 must not replace
        // the saved 3.
        UnityEngine.PlayerPrefs.SetInt("currentChapter", 5);
        Engine.SetDataPath(saveFolder);
        StatisticsManagerSceneLoader.statisticsManagerSceneLoaded = false;
        StartExample();
        Assert.Equal(3, StatisticsManager.PlayerPrefs.GetInt("currentChapter"));
    }

    [Fact]
    public void ASlowerChapterTimeIsKeptOutAndUnlocksOnlyRaise()
    {
        StartExample();
        Engine.Seconds(2f);
        // A time of 1 beats the 2 s run, so ending the timer must keep it.
        StatisticsManager.PlayerPrefs.SetFloat("ch1time", 1f);
        StatisticsManager manager = Find<StatisticsManager>("Statistics Manager");
        manager.EndTimerAndAttributeToChapter(1);
        Assert.Equal(1f, StatisticsManager.PlayerPrefs.GetFloat("ch1time"));
        Assert.False(manager.timerInProgress);

        var retriever = new UnityEngine.GameObject("Retriever").AddComponent<StatisticsRetriever>();
        Engine.Frame();
        retriever.LocalUnlockChapter(3);
        // Unlocking only raises currentChapter: 3 followed by 2 leaves 3.
        retriever.LocalUnlockChapter(2);
        Assert.Equal(3, StatisticsManager.PlayerPrefs.GetInt("currentChapter"));
        StatisticsManager.PlayerPrefs.SetString("ch2collectibles", "1100000000");
        retriever.LocalLockAllChapters();
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("currentChapter"));
        Assert.Equal("0000000000", StatisticsManager.PlayerPrefs.GetString("ch2collectibles"));
        retriever.LocalResetAllPrefs();
        Assert.Equal(3600f, StatisticsManager.PlayerPrefs.GetFloat("ch1time"));
        Assert.Equal(0f, StatisticsManager.timeSpentInLevels);
    }
}
