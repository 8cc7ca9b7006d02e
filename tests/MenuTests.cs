/*
 * Checks the chapter select screen. Saved progress locks or unlocks the chapter and continue
 * buttons and sets the continue label. The screen also has a level picker across two holders of
 * five levels, a fade into the chosen level, and a key code that unlocks chapters. The code's
 * on-screen buttons appear only with the mobile setting on. ChapterSelect builds the scene with
 * the ChapterButtonObject, LevelHolder and CodeButton helpers, and StartChapterSelect starts on it
 * after the example scenes.
 */
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static Button ChapterButtonObject(string name, int chapter, bool continueButton)
    {
        GameObject g = Scenes.Make(name);
        Scenes.Text("Label", g.transform);
        var chapterButton = g.AddComponent<ChapterButton>();
        chapterButton.chapterNumber = chapter;
        chapterButton.continueButton = continueButton;
        return g.AddComponent<Button>();
    }

    /// <summary>
    /// Makes five children named "Level first" to "Level first+4", each with an "ANIMATIONS" child
    /// that carries an Animator. So child 1 of the holder starting at 1 is "Level 2", and child 1
    /// of the holder starting at 6 is "Level 7".
    /// </summary>
    static GameObject LevelHolder(string name, int first)
    {
        GameObject holder = Scenes.Make(name);
        for (int i = 0; i < 5; i++)
        {
            GameObject level = Scenes.Make("Level " + (first + i), holder.transform);
            Scenes.Make("ANIMATIONS", level.transform).AddComponent<Animator>();
        }
        return holder;
    }

    static MobileButton CodeButton(string name) => Scenes.Make(name).AddComponent<MobileButton>();

    /// <summary>"Chapter Select": chapter buttons, the continue button, the level list and the code's mobile buttons.</summary>
    static void ChapterSelect()
    {
        Scenes.Chapter();
        Scenes.Text("CHAPTER TEXT", null);
        ChapterButtonObject("Continue", 1, true);
        ChapterButtonObject("Chapter 2", 2, false);
        GameObject levels = Scenes.Make("Level Select");
        levels.AddComponent<Animator>();
        var select = levels.AddComponent<LevelSelect>();
        select.holder1 = LevelHolder("Levels 1-5", 1);
        select.holder2 = LevelHolder("Levels 6-10", 6);
        var konami = Scenes.Make("Code Buttons").AddComponent<KonamiMobile>();
        konami.buttonup = CodeButton("Up");
        konami.buttondown = CodeButton("Down");
        konami.buttonleft = CodeButton("Left");
        konami.buttonright = CodeButton("Right");
        konami.buttonb = CodeButton("B");
        konami.buttona = CodeButton("A");
        konami.buttonstart = CodeButton("Start");
    }

    void StartChapterSelect()
    {
        Scenes.AddAll();
        Engine.AddScene("Chapter Select", ChapterSelect);
        Engine.Start(4);
        Engine.Frame();
    }

    static string ChapterText() => Find<TextMeshProUGUI>("CHAPTER TEXT").text;

    [Fact]
    public void LockedChaptersContinueLabelsAndTheChosenLevel()
    {
        StartChapterSelect();
        Button chapter2 = Find<Button>("Chapter 2"), resume = Find<Button>("Continue");
        Assert.False(chapter2.interactable);
        // With no progress saved, neither chapter 2 nor continue is interactable.
        Assert.False(resume.interactable);

        StatisticsManager.PlayerPrefs.SetInt("currentChapter", 2);
        StatisticsManager.PlayerPrefs.SetString("currentLevel", "Level 1.2");
        // One frame after the prefs change, both buttons unlock and the text shows the saved level
        // name.
        Engine.Frame();
        Assert.True(chapter2.interactable);
        Assert.True(resume.interactable);
        Assert.Equal("Level 1.2", ChapterText());
        StatisticsManager.PlayerPrefs.SetString("currentLevel", "Coming Soon");
        Engine.Frame();
        // Two saved level values are shown as fixed texts instead of their own names.
        Assert.Equal("Thank You", ChapterText());
        StatisticsManager.PlayerPrefs.SetString("currentLevel", "Purchase Please");
        Engine.Frame();
        Assert.Equal("Purchase Game", ChapterText());

        LevelSelect select = Find<LevelSelect>("Level Select");
        select.UpdateLevelSelected(7);
        // Selecting 7 and then 2 leaves levelSelected at 2. Level 2's animator is "selected" and
        // level 7's is not, so a new pick clears the old one.
        select.UpdateLevelSelected(2);
        Assert.Equal(2, LevelSelect.levelSelected);
        Assert.True(GameObject.Find("Levels 1-5").transform.GetChild(1).Find("ANIMATIONS").GetComponent<Animator>().GetBool("selected"));
        Assert.False(GameObject.Find("Levels 6-10").transform.GetChild(1).Find("ANIMATIONS").GetComponent<Animator>().GetBool("selected"));

        FadeControl fade = Object.FindFirstObjectByType<FadeControl>();
        // The saved currentLevel is "Purchase Please" by now, yet exiting to chapter 1 loads Level
        // 1.2, which matches the level selected above.
        fade.SetExitToChapter(1);
        fade.FadeOut();
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());
    }

    [Fact]
    public void TheCodeUnlocksEveryChapterAndItsMobileButtonsShowOnlyWithMobileOn()
    {
        StartChapterSelect();
        // GameObject.Find finds only active objects, so the code's "Up" button is hidden here, and
        // it is found once settingMobile is 1.
        Assert.Null(GameObject.Find("Up"));
        // Each code key is held for two frames and released for two frames, so every press is
        // separate. After the eighth arrow and B, the chapter is still 1.
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B })
        {
            Engine.Hold(key);
            Engine.Frame(2);
            Engine.Hold();
            Engine.Frame(2);
        }
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("currentChapter"));
        Engine.Hold(KeyCode.A);
        Engine.Frame(2);
        Engine.Hold();
        Engine.Frame(2);
        Engine.Hold(KeyCode.Return);
        Engine.Frame(2);
        // Only after A and then Return is currentChapter raised to 15.
        Assert.Equal(15, StatisticsManager.PlayerPrefs.GetInt("currentChapter"));

        StatisticsManager.PlayerPrefs.SetInt("settingMobile", 1);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Up"));
    }
}
