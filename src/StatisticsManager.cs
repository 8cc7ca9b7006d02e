/*
 * Owns the game's save data, a static JSON-backed store that replaces Unity's PlayerPrefs by name
 * inside this class, along with chapter progress and the run timer. Awake opens the file, moves
 * legacy Unity prefs into it once, and seeds every missing key. Each frame, Update runs
 * ChapterListener, which reacts to the current non-manager scene by starting the timer, recording
 * a chapter's best time, unlocking the next chapter and adding up play time. Update then saves,
 * picks the input method shown to the player, and runs a button-sequence coroutine while Chapter
 * Select is open. Other scripts reach it through the static fields or through the GameObject named
 * "Statistics Manager".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;

public class StatisticsManager : MonoBehaviour
{
    public static bool initialLoad = true;

    /// <summary>
    /// Inside this class the bare name PlayerPrefs means this store, so Unity's own prefs must be
    /// written as UnityEngine.PlayerPrefs, as ConvertSave does.
    /// </summary>
    public static JSONPlayerPrefs PlayerPrefs;

    public static int totalDeaths = 0;
    public static int levelDeaths = 0;
    public static float timeSpentInLevels;

    /// <summary>
    /// Set to Time.time by BeginTimer, or to -3600 by SetTimeBack; the elapsed time is Time.time
    /// minus this value.
    /// </summary>
    public float startTime;
    public bool timerInProgress = false;
    /// <summary>
    /// Read by Update and Konami; they report values only between OnEnable and OnDisable.
    /// </summary>
    public InputAction mobileToggle, horizontal, vertical, b, a, start;
    bool konamiRunning = false;
    Coroutine konamiCoroutine;
    public static bool demo = false;

    private void OnEnable()
    {
        mobileToggle.Enable();
        horizontal.Enable();
        vertical.Enable();
        b.Enable();
        a.Enable();
        start.Enable();
    }

    private void OnDisable()
    {
        mobileToggle.Disable();
        horizontal.Disable();
        vertical.Disable();
        b.Disable();
        a.Disable();
        start.Disable();
    }

    /// <summary>
    /// Play time collects in the static field, which ChapterListener also writes into the save
    /// that Update stores every frame.
    /// </summary>
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetFloat("timeSpentInLevels", timeSpentInLevels);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Copies a fixed list of legacy keys from Unity's prefs into the JSON store. The type is
    /// inferred by probing: a nonzero float read is copied as a float, otherwise a nonempty string
    /// read is copied as a string, and otherwise the int value is copied.
    /// </summary>
    private void ConvertSave()
    {
        List<string> prefsToConvert = new List<string>();
        prefsToConvert.Add("ch1time");
        prefsToConvert.Add("ch1collectibles");
        prefsToConvert.Add("ch2time");
        prefsToConvert.Add("ch2collectibles");
        prefsToConvert.Add("ch3time");
        prefsToConvert.Add("ch3collectibles");
        prefsToConvert.Add("ch4time");
        prefsToConvert.Add("ch4collectibles");
        prefsToConvert.Add("ch5time");
        prefsToConvert.Add("ch5collectibles");
        prefsToConvert.Add("currentChapter");
        prefsToConvert.Add("seenEndScreen");
        prefsToConvert.Add("fullGameAccess");
        prefsToConvert.Add("timeSpentInLevels");
        prefsToConvert.Add("currentLevel");

        foreach (string key in prefsToConvert)
        {
            if (UnityEngine.PlayerPrefs.HasKey(key))
            {
                if (UnityEngine.PlayerPrefs.GetFloat(key) != 0)
                {
                    if (key == "currentLevel") { print("hie"); }
                    PlayerPrefs.SetFloat(key, UnityEngine.PlayerPrefs.GetFloat(key));
                }
                else if (UnityEngine.PlayerPrefs.GetString(key) != "")
                {
                    if (key == "currentLevel") { print("hiff"); }
                    PlayerPrefs.SetString(key, UnityEngine.PlayerPrefs.GetString(key));
                }
                else
                {
                    if(key == "currentLevel") { print("hiasdf"); }
                    PlayerPrefs.SetInt(key, UnityEngine.PlayerPrefs.GetInt(key));
                }
            }
        }

        // Runs after the copy loop and wipes every legacy key, not only the listed ones.
        UnityEngine.PlayerPrefs.DeleteAll();
        UnityEngine.PlayerPrefs.Save();

        PlayerPrefs.Save();
    }

    void Awake()
    {
        // Opening the store comes first, because every later step here reads or writes it.
        PlayerPrefs = new JSONPlayerPrefs(Application.persistentDataPath + "/Save 1.json");

        // The "converted" marker makes the conversion run once per save file; the marker itself is
        // written to disk by the Save at the end of Awake.
        if (!PlayerPrefs.HasKey("converted"))
        {
            ConvertSave();
            print("Old save converted to new save format.");
            PlayerPrefs.SetInt("converted", 1);
        }

        demo = false;

        if (!PlayerPrefs.HasKey("timeSpentInLevels"))
        {
            PlayerPrefs.SetFloat("timeSpentInLevels", 0f);
        }

        timeSpentInLevels = PlayerPrefs.GetFloat("timeSpentInLevels", 0f);

        // With no chapter times present, 15 chapters are seeded. ResetAllPrefs also sets
        // timeSpentInLevels back to 0, replacing the value read just above.
        if (!PlayerPrefs.HasKey("ch1time") || !PlayerPrefs.HasKey("ch2time"))
        {
            ResetAllPrefs(15);
        }

        if (!PlayerPrefs.HasKey("settingMobile"))
        {
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PlayerPrefs.SetInt("settingMobile", 1);
            }
            else
            {
                PlayerPrefs.SetInt("settingMobile", 0);
            }
        }

        // Chapters 1 to 12 get a ten-character all-'0' collectible string if it is missing.
        for(int i = 1; i < 13; i++)
        {
            if (!PlayerPrefs.HasKey("ch" + i.ToString() + "collectibles"))
            {
                PlayerPrefs.SetString("ch" + i.ToString() + "collectibles", "0000000000");
            }
        }

        if(!PlayerPrefs.HasKey("settingAudioOn"))
        {
            PlayerPrefs.SetInt("settingAudioOn", 1);
            print("Set PlayerPref settingAudioOn to 1");
        }

        if(!PlayerPrefs.HasKey("settingReduceFog"))
        {
            PlayerPrefs.SetInt("settingReduceFog", 0);
            print("Set PlayerPref settingReduceFog to 0");
        }

        if(!PlayerPrefs.HasKey("settingMusic"))
        {
            PlayerPrefs.SetInt("settingMusic", 1);
            print("Set PlayerPref settingMusic to 1");
        }

        if (!PlayerPrefs.HasKey("settingLighting"))
        {
            PlayerPrefs.SetInt("settingLighting", 1);
            print($"Set PlayerPref settingLighting to {PlayerPrefs.GetInt("settingLighting", 0)}");
        }

        if (!PlayerPrefs.HasKey("settingPost"))
        {
            PlayerPrefs.SetInt("settingPost", 1);
            print($"Set PlayerPref settingPost to {PlayerPrefs.GetInt("settingPost", 0)}");
        }

        if (!PlayerPrefs.HasKey("settingUI"))
        {
            PlayerPrefs.SetInt("settingUI", 0);
            print($"Set PlayerPref settingUI to {PlayerPrefs.GetInt("settingUI", 0)}");
        }

        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = 60;
        }

        PlayerPrefs.Save();
    }

    void Update()
    {
        // ChapterListener runs before the save, so the current frame's progress and play time are
        // written in the same frame.
        ChapterListener();
        PlayerPrefs.Save();

        if(mobileToggle.WasPressedThisFrame())
        {
            // Switching the mobile setting by hand is accepted only on Android, iPhone and the
            // Windows editor.
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (PlayerPrefs.GetInt("settingMobile", 0) == 1)
                {
                    PlayerPrefs.SetInt("settingMobile", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("settingMobile", 1);
                }
            }
        }

        // The sequence coroutine lives only while Chapter Select is active. Leaving the scene
        // stops it and clears the flag, so returning starts again from the first step.
        // konamiRunning stays true after the coroutine finishes, so it is not restarted while the
        // player stays in the scene.
        if(MusicManager.GetActiveSceneNotStatistics().name == "Chapter Select")
        {
            if (!konamiRunning)
            {
                konamiCoroutine = StartCoroutine(Konami());
            }
        }
        else
        {
            if (konamiCoroutine != null)
            {
                StopCoroutine(konamiCoroutine);
                konamiCoroutine = null;
            }
            konamiRunning = false;
        }

        // Any connected gamepad turns the mobile setting off.
        if(Gamepad.all.Count > 0 && PlayerPrefs.GetInt("settingMobile", 0) == 1)
        {
            PlayerPrefs.SetInt("settingMobile", 0);
        }

        int gamepadsCount = 0;

        // Every device whose name is neither "Keyboard" nor "Mouse" is counted here, gamepad or
        // not.
        foreach(InputDevice device in InputSystem.devices)
        {
            if(device.name != "Keyboard" && device.name != "Mouse")
            {
                gamepadsCount++;
            }
        }

        // Priority is the mobile setting first, then any counted device, then keyboard.
        if(PlayerPrefs.GetInt("settingMobile", 0) == 1)
        {
            InputMethodInstructions.inputMethod = InputMethodInstructions.InputMethod.Mobile;
        }
        else if (gamepadsCount > 0)
        {
            InputMethodInstructions.inputMethod = InputMethodInstructions.InputMethod.Controller;
        }
        else
        {
            InputMethodInstructions.inputMethod = InputMethodInstructions.InputMethod.Keyboard;
        }

        PlayerPrefs.Save();
    }

    public void ChapterListener()
    {
        string formattedSceneName = SceneManager.GetSceneByBuildIndex(GASBINS()).name;

        // Matches nine-character names such as "Level 3.1", the first level of a chapter, and
        // starts the timer only if one is not already running.
        if (formattedSceneName.Length == 9 && formattedSceneName.Substring(0, 6) == "Level " && formattedSceneName[8] == '1')
        {
            if (!timerInProgress)
            {
                BeginTimer();
            }
        }

        if (formattedSceneName == "Title Screen" && formattedSceneName != "Chapter Select")
        {
            SetTimeBack();
        }

        if (formattedSceneName.Substring(0, 7) == "Chapter" && formattedSceneName != "Chapter Select")
        {
            // Subtracting 48, the character '0', turns the digit at index 8 into a number; for
            // example, "Chapter 2..." gives 2.
            int chapter = formattedSceneName[8] - 48;

            if(timerInProgress)
            {
                EndTimerAndAttributeToChapter(chapter);
                print("Ended Timer and attributed to chapter" + chapter);
            }

            // Completing chapter n unlocks n + 1 and points currentLevel at "Level n+1.1". After
            // chapter 5, "Level 6.1" is replaced with "Coming Soon".
            UnlockChapter(chapter + 1);

            PlayerPrefs.SetString("currentLevel", $"Level {(chapter + 1).ToString()}.1");

            if (PlayerPrefs.GetString("currentLevel", "") == "Level 6.1")
            {
                PlayerPrefs.SetString("currentLevel", "Coming Soon");
            }
        }

        // While any Level scene is active, currentLevel follows the scene and play time grows by
        // one frame's deltaTime per frame.
        if (formattedSceneName.Substring(0, 5) == "Level")
        {
            PlayerPrefs.SetString("currentLevel", formattedSceneName);

            timeSpentInLevels += Time.deltaTime;
            PlayerPrefs.SetFloat("timeSpentInLevels", timeSpentInLevels);
        }
    }

    public void ResetAllPrefs(int chapters)
    {
        for(int i = 1; i < chapters + 1; i++)
        {
            // 3600 marks "no time yet": FormatAsTime shows it as "--:--.--", and any run under an
            // hour beats it in EndTimerAndAttributeToChapter.
            SetFloatPlayerPref("ch" + i.ToString() + "time", 3600f);
            SetStringPlayerPref("ch" + i.ToString() + "collectibles", "0000000000");
        }

        PlayerPrefs.DeleteKey("currentLevel");
        PlayerPrefs.SetInt("currentChapter", 1);

        PlayerPrefs.SetFloat("timeSpentInLevels", 0f);
        timeSpentInLevels = 0f;
    }

    public void BeginTimer()
    {
        startTime = Time.time;
        timerInProgress = true;
        print("Began Timer");
    }

    public void SetTimeBack()
    {
        // -3600 makes Time.time - startTime at least 3600, so the run timer readout shows its
        // placeholder until BeginTimer runs.
        startTime = -1f * 60f * 60f;
        timerInProgress = false;
    }

    public void EndTimerAndAttributeToChapter(int chapter)
    {
        print("Entered EndTimerAndAttributeToChapter " + chapter.ToString());
        float time = Time.time - startTime;
        // finalTime is written for every finished run; the chapter's best time changes only when
        // this run is strictly faster.
        PlayerPrefs.SetFloat("finalTime", time);
        print("Set PlayerPref \"finalTime\" to " + time.ToString());

        // A missing chapter time reads as 0 here, so no run replaces it. Example: stored 3600 and
        // a run of 250 stores 250.
        if (time < PlayerPrefs.GetFloat("ch" + chapter.ToString() + "time", 0f))
        {
            PlayerPrefs.SetFloat("ch" + chapter.ToString() + "time", time);
            print("Set PlayerPref \"ch" + chapter.ToString() + "time\" to \"" + time.ToString() + "\"");
        }
        else
        {
            print("Did not set PlayerPref \"ch" + chapter.ToString() + "time\" to \"" + time.ToString() + "\" because it was greater than the old time: \"" + PlayerPrefs.GetFloat("ch" + chapter.ToString() + "time", 0f) + "\"");
        }

        timerInProgress = false;
    }

    public void LockAllChapters()
    {
        PlayerPrefs.SetInt("currentChapter", 1);
        print("Locked all Chapters except Chapter 1");

        // Resets collectibles for chapters 1 to 12 but leaves chapter times as they are.
        for(int i = 1; i < 13; i++)
        {
            PlayerPrefs.SetString($"ch{i}collectibles", "0000000000");
        }
    }

    public void UnlockChapter(int chapter)
    {
        // Only ever raises currentChapter, so unlocking an earlier chapter changes nothing.
        if (PlayerPrefs.GetInt("currentChapter", 0) < chapter)
        {
            PlayerPrefs.SetInt("currentChapter", chapter);
            print("Unlocked Chapter " + chapter.ToString());
        }
        else
        {
            print("Chapter " + chapter.ToString() + " is already unlocked.");
        }
    }

    public void SetFloatPlayerPref(string playerPref, float value)
    {
        PlayerPrefs.SetFloat(playerPref, value);
        print("Set PlayerPref \"" + playerPref + "\" to \"" + value.ToString() + "\"");
    }

    public void SetStringPlayerPref(string playerPref, string value)
    {
        PlayerPrefs.SetString(playerPref, value);
        print("Set PlayerPref \"" + playerPref + "\" to \"" + value + "\"");
    }

    public string GetChapterCollectiblePlayerPref(int chapter)
    {
        return PlayerPrefs.GetString($"ch{chapter}collectibles", "");
    }

    /// <summary>
    /// Returns the build index of the first loaded scene, in SceneManager's order, that is not
    /// "Statistics Manager Scene", or 0 if there is no such scene.
    /// </summary>
    public int GASBINS()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if(SceneManager.GetSceneAt(i).name != "Statistics Manager Scene")
            {
                return SceneManager.GetSceneAt(i).buildIndex;
            }
        }

        return 0;
    }

    public static int GetNumberOfCollectibles(int chapter)
    {
        // Chapter 0 means the total over chapters 1 to 5; a missing key counts as zero.
        if(chapter == 0)
        {
            int toReturn = 0;

            for(int playerPref = 1; playerPref <= 5; playerPref++)
            {
                foreach(char c in PlayerPrefs.GetString($"ch{playerPref}collectibles", ""))
                {
                    if(c == '1')
                    {
                        toReturn += 1;
                    }
                }
            }

            return toReturn;
        }

        int chapterToReturn = 0;

        foreach (char c in PlayerPrefs.GetString($"ch{chapter}collectibles", ""))
        {
            if (c == '1')
            {
                chapterToReturn += 1;
            }
        }

        return chapterToReturn;
    }

    public IEnumerator Konami()
    {
        konamiRunning = true;

        // Each step waits until the input equals exactly 1, 0 or -1, and in most steps it then
        // waits for release back to 0. Partial analog values and wrong inputs do not reset the
        // sequence; they are just waited through. The order is vertical +1 twice, -1 twice,
        // horizontal -1, +1, -1, +1, then b, a, and a press of start.
        yield return new WaitUntil(() => vertical.ReadValue<float>() == 1);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == 0);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == 1);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == 0);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == -1);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == 0);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == -1);
        yield return new WaitUntil(() => vertical.ReadValue<float>() == 0);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == -1);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == 0);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == 1);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == 0);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == -1);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == 0);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == 1);
        yield return new WaitUntil(() => horizontal.ReadValue<float>() == 0);
        yield return new WaitUntil(() => b.ReadValue<float>() == 1);
        yield return new WaitUntil(() => b.ReadValue<float>() == 0);
        yield return new WaitUntil(() => a.ReadValue<float>() == 1);
        yield return new WaitUntil(() => a.ReadValue<float>() == 0);
        yield return new WaitUntil(() => start.ReadValue<float>() == 1);

        // Sets currentChapter to 15, which UnlockChapter treats as every chapter up to 15 being
        // unlocked.
        PlayerPrefs.SetInt("currentChapter", 15);
        print("Unlocked all Chapters");
    }
}
