/*
 * Checks the game's text displays. In a level, the timer and the frame-rate readout are toggled by
 * T and F. On a statistics screen, displays format saved prefs as times, counts and plain numbers,
 * alongside a version string, trimmed text and a scrolling credits roll. Display and PlainDisplay
 * attach the two pref-display components with a chosen pref and format, and StatisticsScreen puts
 * them all in one scene. The second test writes prefs and statics before running a frame, so each
 * display shows the new values.
 */
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class DisplayTests : GameTest
{
    static TextMeshProUGUI Text(string name) => Find<TextMeshProUGUI>(name);

    [Fact]
    public void TAndFShowTheRunningTimerAndTheFrameRateInALevel()
    {
        StartExample();
        Engine.Seconds(2f);
        Assert.StartsWith("0:02.", Text("Timer").text);
        // At 2 seconds the timer is already counting but stays fully transparent until it is
        // toggled on.
        Assert.Equal(0f, Text("Timer").color.a);

        // T and F are held together for one frame. 0.5 seconds later the timer, the readout and
        // its label are opaque, and the readout shows 60.
        Engine.Hold(KeyCode.T, KeyCode.F);
        Engine.Frame();
        Engine.Hold();
        Engine.Seconds(0.5f);
        Assert.Equal(1f, Text("Timer").color.a);
        Assert.Equal("60", Text("FPS Readout").text);
        Assert.Equal(1f, Text("FPS Readout").color.a);
        Assert.Equal(1f, Text("FPS Text").color.a);
    }

    static void Display(string name, PlayerPrefDisplay.FormatType format, PlayerPrefDisplay.TypeOfPref type, string pref)
    {
        GameObject g = Scenes.Make(name);
        g.AddComponent<TextMeshProUGUI>();
        var display = g.AddComponent<PlayerPrefDisplay>();
        display.formatType = format;
        display.typeOfPlayerPref = type;
        display.playerPref = pref;
    }

    static void PlainDisplay(string name, CollectibleDisplay.TypeOfPref type, string pref, bool asTime)
    {
        GameObject g = Scenes.Make(name);
        g.AddComponent<TextMeshProUGUI>();
        var display = g.AddComponent<CollectibleDisplay>();
        display.typeOfPlayerPref = type;
        display.playerPref = pref;
        display.formatAsTime = asTime;
    }

    static void StatisticsScreen()
    {
        Scenes.Chapter();
        Display("Best 1", PlayerPrefDisplay.FormatType.time, PlayerPrefDisplay.TypeOfPref.floatingPoint, "ch1time");
        Display("Best 2", PlayerPrefDisplay.FormatType.time, PlayerPrefDisplay.TypeOfPref.floatingPoint, "ch2time");
        // The pref name is empty, and the test expects this display to show
        // StatisticsManager.timeSpentInLevels.
        Display("Play Time", PlayerPrefDisplay.FormatType.unlimitedTime, PlayerPrefDisplay.TypeOfPref.floatingPoint, "");
        Display("Collected", PlayerPrefDisplay.FormatType.collectible, PlayerPrefDisplay.TypeOfPref.stringOfText, "ch1collectibles");
        PlainDisplay("Short 1", CollectibleDisplay.TypeOfPref.floatingPoint, "ch1time", true);
        PlainDisplay("Short 2", CollectibleDisplay.TypeOfPref.floatingPoint, "ch2time", true);
        PlainDisplay("Chapter", CollectibleDisplay.TypeOfPref.integer, "currentChapter", false);

        GameObject version = Scenes.Make("Version");
        version.AddComponent<TextMeshProUGUI>();
        var build = version.AddComponent<BuildVersionDisplay>();
        build.prefix = "v";
        build.version = BuildConstants.version;
        build.iOSVersion = "1.0";
        GameObject notes = Scenes.Make("Notes");
        notes.AddComponent<TextMeshProUGUI>();
        var text = notes.AddComponent<TextInGame>();
        text.textAsset = new TextAsset("## Thanks for playing");
        // Cutting 3 characters removes "## " from the front of the asset's text, which leaves
        // "Thanks for playing".
        text.charactersToCut = 3;
        var credits = Scenes.Make("Credits Roll").AddComponent<Credits>();
        credits.start = 10;
        credits.stop = -5;
        // The roll starts at y 10 and moves at -10 units per second, so after 0.5 seconds it is at
        // 10 - 5 = 5. While space is held it reaches the stop value of -5 within another 0.5
        // seconds.
        credits.speed = -10;
        credits.speedAction = Scenes.Key("space");
    }

    [Fact]
    public void TimesCountsAndTextsAreFormattedAsTheirDisplaysSay()
    {
        Scenes.AddAll();
        Engine.AddScene("Statistics", StatisticsScreen);
        Engine.Start(4);
        Engine.Frame();
        StatisticsManager.PlayerPrefs.SetFloat("ch2time", 75.5f);
        StatisticsManager.PlayerPrefs.SetString("ch1collectibles", "1010000000");
        // 3725.25 seconds is 1 hour, 2 minutes and 5.25 seconds, which the unlimited format prints
        // as "1:02:05.250".
        StatisticsManager.timeSpentInLevels = 3725.25f;
        Engine.Frame();

        // ch1time is never set, so both time formats show the placeholder "--:--.--".
        Assert.Equal("--:--.--", Text("Best 1").text);
        // 75.5 seconds is 1:15.5. The "time" format prints three decimals, while the plain display
        // with formatAsTime prints two (1:15.50).
        Assert.Equal("1:15.500", Text("Best 2").text);
        Assert.Equal("1:02:05.250", Text("Play Time").text);
        // The collectible string has two "1" characters, and the display shows 2.
        Assert.Equal("2", Text("Collected").text);
        Assert.Equal("--:--.--", Text("Short 1").text);
        Assert.Equal("1:15.50", Text("Short 2").text);
        Assert.Equal("1", Text("Chapter").text);
        Assert.Equal("v0.14.0.5.2", Text("Version").text);
        Assert.Equal("Thanks for playing", Text("Notes").text);

        Transform credits = GameObject.Find("Credits Roll").transform;
        Engine.Seconds(0.5f);
        Assert.Equal(5f, credits.position.y, 0);
        Engine.Hold(KeyCode.Space);
        Engine.Seconds(0.5f);
        Assert.Equal(-5f, credits.position.y, 3);
    }
}
