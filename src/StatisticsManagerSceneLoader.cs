/*
 * Loads "Statistics Manager Scene" additively the first time any scene holding this script wakes,
 * unless two or more scenes are already loaded. The static flag stops later scene loads from
 * adding it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatisticsManagerSceneLoader : MonoBehaviour
{
    public static bool statisticsManagerSceneLoaded = false;

    void Awake()
    {
        if (SceneManager.sceneCount >= 2)
        {
            statisticsManagerSceneLoaded = true;
        }

        if (!statisticsManagerSceneLoaded)
        {
            statisticsManagerSceneLoaded = true;
            SceneManager.LoadScene("Statistics Manager Scene", LoadSceneMode.Additive);
        }
    }
}
