using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Steamworks;
using System.Linq;

/// <summary>
/// Shows in-game achievement banners and syncs a fixed set of achievements and stats with Steam
/// once Steam has sent the user's stats.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public Dictionary<string, int> achievements = new Dictionary<string, int>();
    public GameObject achievementCanvas;

    /// <summary>
    /// Used to drop callbacks meant for other games' stats.
    /// </summary>
    private CGameID m_GameID;

    private bool m_bRequestedStats;
    private bool m_bStatsValid;
    private bool m_bStoreStats;

    /// <summary>
    /// Each enum name is sent as the Steam API name, so these entries must match the achievements
    /// registered for the app.
    /// </summary>
    private Achievement_t[] m_Achievements = {
    new Achievement_t(AchievementEnum.achievementChapter1, "Simultaneity", ""), // Chapter 1
    new Achievement_t(AchievementEnum.achievementChapter2, "To New Heights", ""), // Chapter 2
    new Achievement_t(AchievementEnum.achievementChapter3, "Many Chasms Crossed", ""), // Chapter 3
    new Achievement_t(AchievementEnum.achievementChapter4, "Perseverance", ""), // Chapter 4
    new Achievement_t(AchievementEnum.achievementChapter5, "The Best of Boxes, the Worst of Boxes", ""), // Chapter 5
    new Achievement_t(AchievementEnum.achievementGame, "The Metal Box Game", ""), // Game
    new Achievement_t(AchievementEnum.achievementCredits, "Credit Where Credit Is Due", ""), // End of Game
    new Achievement_t(AchievementEnum.achievementCollectiblesChapter, "Perfectionist", ""), // All chapter collectibles
    new Achievement_t(AchievementEnum.achievementCollectibles30, "Collector", ""), // All collectibles
    new Achievement_t(AchievementEnum.achievementCollectiblesAll, "Completionist", ""), // All collectibles
    new Achievement_t(AchievementEnum.achievementDemolition, "Yes, That Works", ""), //Level 1-3
    new Achievement_t(AchievementEnum.achievementSpecial00, "Just Checking", ""), //Chapter 0
    new Achievement_t(AchievementEnum.achievementSpecial01, "What Instructions?", ""), //Level 1-1
    new Achievement_t(AchievementEnum.achievementSpecial02, "Off to a Good Start", ""), //Level 1-4
    new Achievement_t(AchievementEnum.achievementSpecial03, "A Lack of Teamwork", ""), // Level 1-5
    new Achievement_t(AchievementEnum.achievementSpecial04, "That Works Too", ""), //Level 1-6
    new Achievement_t(AchievementEnum.achievementSpecial05a, "You Don't Belong Here I", ""), //Level 1-7A
    new Achievement_t(AchievementEnum.achievementSpecial05b, "You Don't Belong Here II", ""), //Level 1-7B
    new Achievement_t(AchievementEnum.achievementSpecial06, "Not a Bug; a Feature", ""), //Level 2-1
    new Achievement_t(AchievementEnum.achievementSpecial07, "Yes, Even That Way", ""), //Level 2-5
    new Achievement_t(AchievementEnum.achievementSpecial08, "Peculiar Climbing", ""), //Level 2-7
    new Achievement_t(AchievementEnum.achievementSpecial09, "I'll Do It Myself, Thank You", ""), //Level 2-9
    new Achievement_t(AchievementEnum.achievementSpecial10, "Simultaneity", ""), //Level 3-10
    new Achievement_t(AchievementEnum.achievementSpecial11, "Where Do We Go from Here?", ""), //Level X-2
    new Achievement_t(AchievementEnum.achievementSpecial12, "Peculiar Elevator", ""), //Level 4-5
    new Achievement_t(AchievementEnum.achievementSpecial13, "Don't Be Hasty", ""), //Level 5-4
    new Achievement_t(AchievementEnum.achievementSpecial14, "Metal Box Propulsion Co. LLC", ""), //Level 4-8
    new Achievement_t(AchievementEnum.achievementSpecial15, "Conflict of Interest", ""), //Level 5-5
    };

    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    public void ShowAchievement(Achievement achievement)
    {
        // Assumes the prefab keeps the title text under child 2's first child, and the description
        // on child 1.
        GameObject canvas = Instantiate(achievementCanvas);
        canvas.name = achievement.achievementName;
        canvas.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = achievement.descriptiveName;
        canvas.GetComponent<Canvas>().worldCamera = Camera.main;
        canvas.GetComponent<Canvas>().sortingLayerName = "Fade";
        // Each banner removes itself after 20 seconds; banners shown together all stay on screen
        // at once.
        StartCoroutine(DestroyAchievement(canvas, 20f));
    }

    public void ShowBanner(string title, string description)
    {
        GameObject canvas = Instantiate(achievementCanvas);
        canvas.name = title;
        canvas.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = title;
        canvas.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = description;
        canvas.GetComponent<Canvas>().worldCamera = Camera.main;
        canvas.GetComponent<Canvas>().sortingLayerName = "Fade";
        StartCoroutine(DestroyAchievement(canvas, 20f));
    }

    IEnumerator DestroyAchievement(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    void OnEnable()
    {
        if (!SteamManager.Initialized)
        { // Ensure that Steamworks has been initialized
            return;
        }

        // Callbacks are created only if Steam is up when this is enabled, so a later Steam start
        // isn't picked up until it is re-enabled.
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // Constantly check if Steam sends back user's stats and achievements
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;
        m_ulTickCountGameStart = Time.time;
    }

    void Update()
    {
        if (!SteamManager.Initialized)
        { // Ensure that Steamworks has been initialized before doing anything else
            return;
        }

        if (!m_bRequestedStats)
        {
            if (!SteamManager.Initialized)
            { // Don't send requests if Steamworks has been shut down.
                m_bRequestedStats = true;
                return;
            }
            // Retried each frame until RequestCurrentStats returns true.
            m_bRequestedStats = SteamUserStats.RequestCurrentStats();
        }

        // Unlocks wait for the stats callback so local counters aren't checked before Steam's
        // values are loaded.
        if (!m_bStatsValid)
        { // Don't do anything else if Steam hasn't sent the user's stats yet.
            return;
        }

        // Only the first four cases set anything; every other achievement is skipped here.
        foreach (Achievement_t achievement in m_Achievements)
        {
            if (achievement.m_bAchieved)
                continue;

            switch (achievement.m_eAchievementID)
            {
                case AchievementEnum.achievementChapter1:
                    if (m_nTotalNumWins != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case AchievementEnum.achievementChapter2:
                    if (m_nTotalNumWins >= 100)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case AchievementEnum.achievementChapter3:
                    if (m_flTotalFeetTraveled >= 5280)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                case AchievementEnum.achievementChapter4:
                    if (m_flGameFeetTraveled >= 500)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
                default:
                    break;
            }
        }

        if (m_bStoreStats)
        {
            SteamUserStats.SetStat("NumGames", m_nTotalGamesPlayed);
            SteamUserStats.SetStat("NumWins", m_nTotalNumWins);
            SteamUserStats.SetStat("NumLosses", m_nTotalNumLosses);
            SteamUserStats.SetStat("FeetTraveled", m_flTotalFeetTraveled);
            SteamUserStats.SetStat("MaxFeetTraveled", m_flMaxFeetTraveled);
            // Adds the distance and time since the last store to the running average that Steam
            // keeps, then starts counting both again so neither is added twice.
            m_flGameDurationSeconds = Time.time - m_ulTickCountGameStart;
            SteamUserStats.UpdateAvgRateStat("AverageSpeed", m_flGameFeetTraveled, m_flGameDurationSeconds);
            m_flGameFeetTraveled = 0;
            m_ulTickCountGameStart = Time.time;

            // Reads back the average that Steam computed, for display.
            SteamUserStats.GetStat("AverageSpeed", out m_flAverageSpeed);

            bool bSuccess = SteamUserStats.StoreStats();

            // A failed StoreStats leaves the flag set, so it is retried next frame.
            m_bStoreStats = !bSuccess;
        }
    }

    public void AddDistanceTraveled(float flDistance)
    {
        // Counts only since the last store; it is uploaded through the AverageSpeed stat.
        m_flGameFeetTraveled += flDistance;
    }

    // Helper functions below
    void UnlockAchievement(Achievement_t achievement)
    {
        // Set locally first so the Update loop doesn't unlock the same entry again before Steam
        // confirms.
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // Fills m_bAchieved directly from Steam, so an achievement Steam already has
                    // is never sent again this session.
                    if (SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved))
                    {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                // load stats
                SteamUserStats.GetStat("NumGames", out m_nTotalGamesPlayed);
                SteamUserStats.GetStat("NumWins", out m_nTotalNumWins);
                SteamUserStats.GetStat("NumLosses", out m_nTotalNumLosses);
                SteamUserStats.GetStat("FeetTraveled", out m_flTotalFeetTraveled);
                SteamUserStats.GetStat("MaxFeetTraveled", out m_flMaxFeetTraveled);
                // These overwrite the local counters, because Steam's values take precedence over
                // ours.
                SteamUserStats.GetStat("AverageSpeed", out m_flAverageSpeed);
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A zero max progress means a full unlock rather than a progress update.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    int m_nTotalGamesPlayed;
    int m_nTotalNumWins;
    int m_nTotalNumLosses;
    float m_flGameFeetTraveled;
    float m_flTotalFeetTraveled;
    float m_flMaxFeetTraveled;
    float m_ulTickCountGameStart;
    double m_flGameDurationSeconds;
    float m_flAverageSpeed;

    //-----------------------------------------------------------------------------
    // Purpose: Display the user's stats and achievements
    //-----------------------------------------------------------------------------
    public void Render()
    {
        if (!SteamManager.Initialized)
        {
            GUILayout.Label("Steamworks not Initialized");
            return;
        }

        GUILayout.Label("m_ulTickCountGameStart: " + m_ulTickCountGameStart);
        GUILayout.Label("m_flGameDurationSeconds: " + m_flGameDurationSeconds);
        GUILayout.Label("m_flGameFeetTraveled: " + m_flGameFeetTraveled);
        
        GUILayout.Space(10);

        GUILayout.Label("NumGames: " + m_nTotalGamesPlayed);
        GUILayout.Label("NumWins: " + m_nTotalNumWins);
        GUILayout.Label("NumLosses: " + m_nTotalNumLosses);
        GUILayout.Label("FeetTraveled: " + m_flTotalFeetTraveled);
        GUILayout.Label("MaxFeetTraveled: " + m_flMaxFeetTraveled);
        GUILayout.Label("AverageSpeed: " + m_flAverageSpeed);

        GUILayout.BeginArea(new Rect(Screen.width - 300, 0, 300, 800));
        foreach (Achievement_t ach in m_Achievements)
        {
            GUILayout.Label(ach.m_eAchievementID.ToString());
            GUILayout.Label(ach.m_strName + " - " + ach.m_strDescription);
            GUILayout.Label("Achieved: " + ach.m_bAchieved);
            GUILayout.Space(20);
        }

        // FOR TESTING PURPOSES ONLY!
        if (GUILayout.Button("RESET STATS AND ACHIEVEMENTS"))
        {
            // Passing true also clears achievements, not just stats.
            SteamUserStats.ResetAllStats(true);
            // Re-requests so local state matches the reset values.
            SteamUserStats.RequestCurrentStats();
        }

        GUILayout.EndArea();
    }

    /// <summary>
    /// Names are sent to Steam through ToString, so renaming a member changes the API name.
    /// </summary>
    private enum AchievementEnum
    {
        achievementChapter1, //Chapter 1
        achievementChapter2, // Chapter 2
        achievementChapter3, // Chapter 3
        achievementChapter4, // Chapter 4
        achievementChapter5, // Chapter 5
        achievementGame, // Game
        achievementCredits, // End of game
        achievementCollectiblesChapter, // All Chapter Collectibles
        achievementCollectibles30, // All Collectibles
        achievementCollectiblesAll, // All Collectibles
        achievementDemolition, //Level 1-3
        achievementSpecial00, //Chapter 0
        achievementSpecial01, //Level 1-1
        achievementSpecial02, //Level 1-4
        achievementSpecial03, //Level 1-5
        achievementSpecial04, //Level 1-6
        achievementSpecial05a, //Level 1-7A
        achievementSpecial05b, //Level 1-7B
        achievementSpecial06, //Level 2-1
        achievementSpecial07, //Level 2-5
        achievementSpecial08, //Level 2-7
        achievementSpecial09, //Level 2-9
        achievementSpecial10, //Level 3-10
        achievementSpecial11, //Level X-2
        achievementSpecial12, //Level 4-5
        achievementSpecial13, //Level 5-4
        achievementSpecial14, //Level 4-8
        achievementSpecial15, //Level 5-5
    };

    /// <summary>
    /// Mutable holder per achievement; a reference type, so changes inside foreach stay in the
    /// array.
    /// </summary>
    private class Achievement_t
    {
        public AchievementEnum m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(AchievementEnum achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }
}
