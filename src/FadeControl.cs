/*
 * Drives scene transitions between additively loaded scenes while a separate scene named
 * Statistics Manager Scene stays loaded. Callers choose a destination with a SetExitTo method,
 * which only stores a build index in targetScene, and start a fade by setting state; Update copies
 * state into the animator's fadeState integer every frame. ToTarget then carries out the stored
 * switch, quitting for -1 or unloading the active scene for -2. Every scene lookup skips the
 * statistics scene and takes the first other loaded scene. Start redirects Level 4 and Level 5
 * scenes to Purchase Please in demo mode, and Update handles the N, B and R keys inside level
 * scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UIElements;

public class FadeControl : MonoBehaviour
{
    public FadeState state;
    /// <summary>
    /// The animator receives these as integers in declaration order, fadingIn 0 through custom 5,
    /// so reordering or inserting values changes which animation each state selects.
    /// </summary>
    public enum FadeState
    {
        fadingIn,
        notFading,
        fadingOut,
        fadingOutToTitle,
        credits,
        custom
    }
    public GameObject animationObject;
    /// <summary>
    /// Static easing factor written by SlowDown and reset to 1 in Start; it is a separate value
    /// from Unity's Time.timeScale.
    /// </summary>
    public static float timeScale = 1f;
    /// <summary>
    /// Build index that ToTarget loads; -1 means quit and -2 means unload the active scene without
    /// loading another. It stays 0 until a SetExitTo method writes it.
    /// </summary>
    private int targetScene;
    public static UnityEvent onSceneChanged;
    /// <summary>
    /// Seconds spent in the current level, accumulated in Update and reset to 0 by ToTarget.
    /// </summary>
    public static float timeInLevel;
    /// <summary>
    /// Each new FadeControl starts fading in and restores timeScale to 1, so a slowdown left by the
    /// previous scene does not carry over.
    /// </summary>
    private void Start()
    {
        timeScale = 1f;

        state = FadeState.fadingIn;
        animationObject.GetComponent<Animator>().SetInteger("fadeState", (int)state);
        SceneManager.GetSceneByBuildIndex(GetActiveSceneBuildIndexNotStatistics());

        // HasAccessToFullGame is false only in a non-Android demo, and it is always true on
        // Android, so the else branch runs only on Android with demo set. In both branches a Level
        // 4 or Level 5 scene is unloaded and replaced by Purchase Please.
        if (!HasAccessToFullGame())
        {
            // The first seven characters cover "Level N", so "Level 4.2" matches while "Level 1.4"
            // does not.
            if (GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 4" || GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 5")
            {
                SceneManager.UnloadSceneAsync(GetActiveSceneBuildIndexNotStatistics());
                SceneManager.LoadScene(SceneUtility.GetBuildIndexByScenePath("Purchase Please"), LoadSceneMode.Additive);
            }
        }
        else if (StatisticsManager.demo == true)
        {
            if (GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 4" || GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 5")
            {
                SceneManager.UnloadSceneAsync(GetActiveSceneBuildIndexNotStatistics());
                SceneManager.LoadScene(SceneUtility.GetBuildIndexByScenePath("Purchase Please"), LoadSceneMode.Additive);
            }
        }
    }

    private void Update()
    {
        timeInLevel += Time.deltaTime;

        animationObject.GetComponent<Animator>().SetInteger("fadeState", (int)state);
        // Hotkeys work only while the first non-statistics scene has a name starting with L.
        if (SceneManager.GetSceneByBuildIndex(GetActiveSceneBuildIndexNotStatistics()).name[0] == 'L')
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>().timerInProgress = true;
                // Skipping keeps the timer running from -3600 seconds, so a chapter with a skipped
                // level ends at an hour or more and records no time.
                GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>().startTime = -3600f;
                StatisticsManager.PlayerPrefs.SetFloat("finalTime", 3600f);
                SetExitToNext();
                FadeOut();
            }
            // Same timer handling as N, but the exit is one build index back, so from index 5 it
            // loads 4.
            if (Input.GetKeyDown(KeyCode.B))
            {
                GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>().timerInProgress = true;
                GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>().startTime = -3600f;
                StatisticsManager.PlayerPrefs.SetFloat("finalTime", 3600f);
                SetExitToPrevious();
                FadeOut();
            }
            // R only restarts: the target equals the current index, so ToTarget keeps the death
            // count and the timer is left alone.
            if (Input.GetKeyDown(KeyCode.R))
            {
                SetExitToThis();
                FadeOut();
            }
        }
    }
    /// <summary>
    /// Eases timeScale from 1 toward 0.5 along a SmoothStep curve over duration seconds of unscaled
    /// time, so it is unaffected by Time.timeScale. With duration 2, after 1 s t is 0.5 and
    /// timeScale is 0.75. The loop ends once elapsed time passes duration, leaving the last value
    /// computed, close to 0.5, until Start resets it.
    /// </summary>
    public IEnumerator SlowDown(float duration)
    {
        float elapsedTimeUnscaled = 0f;

        while (elapsedTimeUnscaled <= duration)
        {
            timeScale = Mathf.SmoothStep(1f, 0.5f, elapsedTimeUnscaled / duration);
            elapsedTimeUnscaled += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Only switches the animator state; the scene change is left to ToTarget.
    /// </summary>
    public void FadeOut()
    {
        state = FadeState.fadingOut;
    }
    public void FadeIn()
    {
        state = FadeState.fadingIn;
    }

    /// <summary>
    /// These two also only set state; the switch to Title Screen or Credits is made by
    /// ToTitleScreen and ToCredits.
    /// </summary>
    public void FadeOutToTitle()
    {
        state = FadeState.fadingOutToTitle;
    }
    public void FadeOutToCredits()
    {
        state = FadeState.credits;
    }
    /// <summary>
    /// Same target as SetExitToNext: one past the current non-statistics scene's build index.
    /// </summary>
    public void NextScene()
    {
        targetScene = GetActiveSceneBuildIndexNotStatistics() + 1;
    }
    /// <summary>
    /// Unlike the SetExitTo methods, this sets the target and switches at once through ToTarget.
    /// </summary>
    public void ToTitleScreen()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Title Screen");
        ToTarget();
    }
    public void ToCredits()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Credits");
        ToTarget();
    }
    public void SetExitToDemolition()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Demolition Simulator");

    }
    public void SetExitToThis()
    {
        targetScene = GetActiveSceneBuildIndexNotStatistics();
    }
    /// <summary>
    /// Next and Previous rely on build order: from build index 7, Next targets 8 and Previous 6.
    /// </summary>
    public void SetExitToNext()
    {
        targetScene = GetActiveSceneBuildIndexNotStatistics() + 1;
    }
    public void SetExitToPrevious()
    {
        targetScene = GetActiveSceneBuildIndexNotStatistics() - 1;
    }
    /// <summary>
    /// -1 is the value ToTarget treats as quitting the application.
    /// </summary>
    public void SetExitToQuit()
    {
        targetScene = -1;
    }
    /// <summary>
    /// Reads the stored sceneCameFrom index, passing 0 as the default.
    /// </summary>
    public void SetExitToSceneCameFrom()
    {
        targetScene = StatisticsManager.PlayerPrefs.GetInt("sceneCameFrom", 0); ;
    }
    /// <summary>
    /// Targets Level 1.&lt;levelSelected&gt;, then resets levelSelected to 1.
    /// </summary>
    public void SetExitToChapter1()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Level 1." + LevelSelect.levelSelected);
        LevelSelect.levelSelected = 1;
    }
    public void SetExitToChapter2()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Level 2." + LevelSelect.levelSelected);
        LevelSelect.levelSelected = 1;
    }
    public void SetExitToChapter3()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Level 3." + LevelSelect.levelSelected);
        LevelSelect.levelSelected = 1;
    }
    public void SetExitToChapter4()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Level 4." + LevelSelect.levelSelected);
        LevelSelect.levelSelected = 1;
    }
    /// <summary>
    /// General form of the four chapter methods: chapter 2 with levelSelected 3 targets Level 2.3.
    /// The selection is read first and then reset to 1, so the next chapter entry starts at level 1
    /// unless levelSelected is set again.
    /// </summary>
    public void SetExitToChapter(int chapter)
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Level " + chapter + "." + LevelSelect.levelSelected);
        LevelSelect.levelSelected = 1;
    }
    public void SetExitToChapterSelect()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Chapter Select");
    }
    /// <summary>
    /// Targets the build index of the scene path stored under currentLevel.
    /// </summary>
    public void SetExitToNewestChapter()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath(StatisticsManager.PlayerPrefs.GetString("currentLevel", ""));
    }
    public void SetExitToChangelog()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Changelog");
    }
    public void SetExitToStatistics()
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath("Statistics");
    }
    /// <summary>
    /// The index is taken as given, so -1 or -2 here select quitting or unloading in ToTarget.
    /// </summary>
    public void SetExitToSpecified(int buildIndexOfScene)
    {
        targetScene = buildIndexOfScene;
    }
    public void SetExitToBasedOnName(string sceneName)
    {
        targetScene = SceneUtility.GetBuildIndexByScenePath(sceneName);
    }
    /// <summary>
    /// Sets the same state as FadeOut.
    /// </summary>
    public void FadeOutToTarget()
    {
        state = FadeState.fadingOut;
    }
    /// <summary>
    /// Carries out the switch stored in targetScene. For an ordinary index it clears initialLoad,
    /// swaps the level scene and zeroes timeInLevel.
    /// </summary>
    public void ToTarget()
    {
        if (targetScene == -1)
        {
            Application.Quit();
            return;
        }
        else if (targetScene == -2)
        {
            // Unloads whatever SceneManager reports as the active scene and loads nothing in its
            // place.
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
            return;
        }
        else
        {
            StatisticsManager.initialLoad = false;
            // Reloading the same index, as the R key does, keeps the death count; moving to
            // another scene starts it from 0.
            if (targetScene != GetActiveSceneBuildIndexNotStatistics())
            {
                StatisticsManager.levelDeaths = 0;
            }
            
            // Unloading and then loading additively replaces only the level scene; a single-mode
            // LoadScene would also drop the statistics scene.
            SceneManager.UnloadSceneAsync(GetActiveSceneBuildIndexNotStatistics());
            SceneManager.LoadScene(targetScene, LoadSceneMode.Additive);
            timeInLevel = 0;
        }
    }
    /// <summary>
    /// Returns the build index of the first loaded scene, in SceneManager order, that is not the
    /// statistics scene, or 0 if no other scene is loaded.
    /// </summary>
    private int GetActiveSceneBuildIndexNotStatistics()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name != "Statistics Manager Scene")
            {
                return SceneManager.GetSceneAt(i).buildIndex;
            }
        }
        return 0;
    }
    /// <summary>
    /// Same search, but returns the Scene itself and falls back to the scene at build index 0.
    /// </summary>
    private Scene GetActiveSceneNotStatistics()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name != "Statistics Manager Scene")
            {
                return SceneManager.GetSceneAt(i);
            }
        }

        return SceneManager.GetSceneByBuildIndex(0);
    }

    /// <summary>
    /// Android always has full access; on other platforms access is denied only when
    /// StatisticsManager.demo is set.
    /// </summary>
    public static bool HasAccessToFullGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return true;
        }

        if (StatisticsManager.demo == true)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stores 15 as currentChapter and logs the change to the console.
    /// </summary>
    public void UnlockAllChaptersViaFadeControl()
    {
        StatisticsManager.PlayerPrefs.SetInt("currentChapter", 15);

        print("Unlocked all Chapters");
    }
}
