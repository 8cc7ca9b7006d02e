/*
 * Tests for achievements, run on a level started by StartLevelWith, whose callback adds
 * achievements and props before play. Time moves only through Engine.Frame and Engine.Seconds, so
 * each check follows a fixed count of frames or seconds. An unlock reads as 0 or 1 from
 * StatisticsManager.PlayerPrefs under the achievement's name. Banners are found as objects named
 * after that name, and the Steam test reads the SteamUserStats store and captured console output.
 */
using System.IO;
using StandIn;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
    /// <summary>
    /// The object is named "&lt;name&gt; Achievement" for Find. achievementName becomes the
    /// PlayerPrefs key and the banner's object name, and descriptiveName becomes the banner's
    /// title.
    /// </summary>
    static Achievement Make(string name)
    {
        var achievement = Scenes.Make(name + " Achievement").AddComponent<Achievement>();
        achievement.achievementName = name;
        achievement.descriptiveName = name + " Title";
        return achievement;
    }

    [Fact]
    public void APlayerInATriggerBoxUnlocksItsAchievementWithABanner()
    {
        StartLevelWith(() =>
        {
            GameObject zone = Scenes.Make("Zone", null, new Vector2(6, 0.5f));
            Scenes.Box(zone, new Vector2(1, 1), true);
            var box = zone.AddComponent<TriggerBox>();
            box.tagsToTrack.Add("Player");
            Achievement a = Make("achievementSpecial01");
            a.physicalTriggerCondition = true;
            a.physicalTriggers.Add(box);
        });
        Engine.Frame(5);
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("achievementSpecial01"));

        Player(1).transform.position = new Vector2(6, 0.45f);
        Engine.Frame(5);
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("achievementSpecial01"));
        // Unlocking disables the Achievement component. The banner's title sits in the first child
        // of its third child.
        Assert.False(Find<Achievement>("achievementSpecial01 Achievement").enabled);
        GameObject banner = GameObject.Find("achievementSpecial01");
        Assert.NotNull(banner.GetComponent<Canvas>());
        Assert.Equal("achievementSpecial01 Title", banner.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Fade", banner.GetComponent<Canvas>().sortingLayerName);
        Engine.Seconds(20.5f);
        Assert.Null(GameObject.Find("achievementSpecial01"));

        TriggerBox box = Find<TriggerBox>("Zone");
        // With a half-second memory, a player who leaves the zone for three frames and comes back
        // is still listed as inside after a second.
        box.rememberObjectsForSeconds = 0.5f;
        Player(1).transform.position = new Vector2(3, 0.45f);
        Engine.Frame(3);
        Player(1).transform.position = new Vector2(6, 0.45f);
        Engine.Seconds(1f);
        Assert.Contains(Player(1).gameObject, box.objectsInTrigger);
    }

    [Fact]
    public void NeverUsedConditionsFailOnceUsedWhileTheTimeConditionPassesAtTheEnd()
    {
        StartLevelWith(() =>
        {
            Make("NoMagnet").doNotAllowMagnetismCondition = true;
            Achievement fast = Make("Fast");
            fast.timeCondition = true;
            fast.timeLimit = 100;
            Achievement slow = Make("Slow");
            slow.timeCondition = true;
            slow.timeLimit = 0.1f;
            PuzzleTests.Plate();
            Achievement noButton = Make("NoButton");
            noButton.buttonCondition = true;
            noButton.buttons.Add(GameObject.Find("Plate").GetComponent<ButtonBehavior>());
            Achievement noToggle = Make("NoToggle");
            noToggle.toggleCondition = true;
            noToggle.toggles.Add(PuzzleTests.Toggle(new Vector2(-8, 0.5f)));
        });
        // Waiting 0.3 seconds passes Slow's 0.1-second limit well before the level ends, while
        // Fast's 100-second limit stays far off.
        Engine.Seconds(0.3f);
        Player(1).transform.position = new Vector2(14.5f, 0.45f);
        Engine.Frame(2);
        // Holding E for three frames magnetizes player 1, yet NoMagnet still reads 0, since it is
        // settled at the level's end and not when the magnet is used.
        Engine.Hold(KeyCode.E);
        Engine.Frame(3);
        Engine.Hold();
        Assert.True(Player(1).magnetized);
        Engine.Frame(2);
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("NoMagnet"));

        // Both players at x 10 and 8 end the level, and the conditions are settled then. The
        // magnet and the plate were used, so those achievements fail. The toggle at x -8 was never
        // touched, so NoToggle passes.
        Player(1).transform.position = new Vector2(10, 0.45f);
        Player(2).transform.position = new Vector2(8, 0.45f);
        Engine.Frame(5);
        Assert.True(Object.FindFirstObjectByType<LevelEnd>().ending);
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("Fast"));
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("Slow"));
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("NoMagnet"));
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("NoButton"));
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("NoToggle"));
    }

    [Fact]
    public void ANoMagnetAchievementUnlocksAtTheEndWhenNobodyMagnetized()
    {
        StartLevelWith(() => Make("NoMagnet").doNotAllowMagnetismCondition = true);
        Engine.Frame(5);
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("NoMagnet"));

        // Player 1 is magnetized once the level ends, yet NoMagnet unlocks, so magnetism at the
        // ending does not count against it.
        Player(1).transform.position = new Vector2(10, 0.45f);
        Player(2).transform.position = new Vector2(8, 0.45f);
        Engine.Frame(5);
        Assert.True(Player(1).magnetized);
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("NoMagnet"));
    }

    [Fact]
    public void ADeletionIsSeenByOneAchievementOnly()
    {
        StartLevelWith(() =>
        {
            GameObject zone = Scenes.Make("Deleter", null, new Vector2(-20, 0.5f));
            Scenes.Make("Deleter Animations", zone.transform).AddComponent<Animator>();
            var deleter = zone.AddComponent<Deleter>();
            deleter.animations = zone.transform.GetChild(0).gameObject;
            deleter.objectToRestart = GameObject.Find("Player 1");
            foreach (string name in new[] { "First", "Second" })
            {
                Achievement a = Make(name);
                a.deleterCondition = true;
                a.deleters.Add(deleter);
            }
        });
        StatisticsManager.PlayerPrefs.SetInt("settingAudioOn", 0);
        Find<Deleter>("Deleter").Delete();
        Engine.Frame(2);
        // Both achievements watch the same deleter, but the sum shows exactly one of them unlocks;
        // which one is not checked.
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("First") + StatisticsManager.PlayerPrefs.GetInt("Second"));
    }

    [Fact]
    public void SteamReceivesStatsUnlocksAndStoresAnAchievementAndGivesThePersonaName()
    {
        SteamUserStats.SetStat("NumWins", 1);
        var output = new StringWriter();
        // Console output is captured so the log lines can be checked. The finally block restores
        // an auto-flushing stdout writer even if starting the level throws, so later output does
        // not pile up in the StringWriter.
        System.Console.SetOut(output);
        try
        {
            StartLevelWith(() => Scenes.Make("Steam Test").AddComponent<SteamTest>());
            Find<AchievementManager>("Statistics Manager").AddDistanceTraveled(100);
            Engine.Frame(5);
        }
        finally
        {
            System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        }
        Assert.True(SteamUserStats.GetAchievement("achievementChapter1", out bool achieved));
        Assert.True(achieved);
        // After 100 units of distance, chapter 1 is unlocked and stored, while the query for
        // chapter 2 returns false.
        Assert.False(SteamUserStats.GetAchievement("achievementChapter2", out _));
        Assert.True(SteamUserStats.GetStat("NumGames", out int games));
        string log = output.ToString();
        Assert.Contains("Received stats and achievements from Steam", log);
        Assert.Contains("StoreStats - success", log);
        Assert.Contains("Achievement 'achievementChapter1' unlocked!", log);
        Assert.Contains(System.Environment.UserName, log);

        Engine.Seconds(1f);
        // Another 500 units make 600 in all, enough for chapter 4. AverageSpeed is checked as 600
        // divided by Time.time, to whole units.
        Find<AchievementManager>("Statistics Manager").AddDistanceTraveled(500);
        Engine.Frame();
        Assert.True(SteamUserStats.GetAchievement("achievementChapter4", out achieved) && achieved);
        SteamUserStats.GetStat("AverageSpeed", out float speed);
        Assert.Equal(600f / Time.time, speed, 0);

        // ShowBanner takes the object name and a text. The text lands in the second child, unlike
        // an achievement's title, which sat under the third child.
        Find<AchievementManager>("Statistics Manager").ShowBanner("Hello", "A banner");
        Engine.Frame();
        Assert.Equal("A banner", GameObject.Find("Hello").transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
    }
}
