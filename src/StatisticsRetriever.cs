using UnityEngine;

/// <summary>
/// Gives scene objects, such as UI events, per-object methods that forward to the StatisticsManager
/// found by name in Start. Calls made before Start has run have no manager to reach. The reset here
/// passes 5 chapters, whereas Awake in StatisticsManager seeds 15.
/// </summary>
public class StatisticsRetriever : MonoBehaviour
{
    StatisticsManager statisticsManager;
    UsefulMethods usefulMethods;

    // Start is called before the first frame update
    void Start()
    {
        statisticsManager = GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>();
        usefulMethods = new UsefulMethods();
    }

    public void LocalResetAllPrefs()
    {
        statisticsManager.ResetAllPrefs(5);
    }

    public void LocalBeginTimer()
    {
        statisticsManager.BeginTimer();
    }

    public void LocalLockAllChapters()
    {
        statisticsManager.LockAllChapters();
    }

    public void LocalUnlockChapter(int chapter)
    {
        statisticsManager.UnlockChapter(chapter);
    }

    public void LocalEndTimerAndAttributeToChapter(int chapter)
    {
        statisticsManager.EndTimerAndAttributeToChapter(chapter);
    }

    public void LocalSetFloatPlayerPref(string playerPref, float value)
    {
        statisticsManager.SetFloatPlayerPref(playerPref, value);
    }

    public void LocalGetChapterCollectiblePlayerPref(int chapter)
    {
        statisticsManager.GetChapterCollectiblePlayerPref(chapter);
    }
}
