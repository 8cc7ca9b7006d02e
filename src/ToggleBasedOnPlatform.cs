/*
 * Shows or hides this object's first child depending on the running platform, the "settingMobile"
 * pref and, optionally, whether a Level scene is active. Start decides once, and Update decides
 * again only when the active non-statistics scene or the pref has changed since the last frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ToggleBasedOnPlatform : MonoBehaviour
{
    public List<RuntimePlatform> platforms;

    public bool enableOnPlatform;
    public bool firstTitleOnly;

    public bool enableInLevelsOnly = true;
    public bool factorInMobile = true;

    Scene lastScene;
    int lastPrefValue;

    void Awake()
    {
        // When firstTitleOnly is set and a StatisticsManager already exists, the object is
        // destroyed on the listed platforms.
        if (firstTitleOnly && FindFirstObjectByType<StatisticsManager>() != null)
        {
            if (platforms.Contains(Application.platform))
            {
                Destroy(gameObject);
            }
        }
    }

    void Start()
    {
        lastScene = MusicManager.GetActiveSceneNotStatistics();
        lastPrefValue = StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0);
        UpdateVisibility();
    }

    void Update()
    {
        if(lastScene != MusicManager.GetActiveSceneNotStatistics() || lastPrefValue != StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0))
        {
            UpdateVisibility();
        }

        lastScene = MusicManager.GetActiveSceneNotStatistics();
        lastPrefValue = StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0);
    }

    void UpdateVisibility()
    {
        // The default state is !enableOnPlatform, which holds whenever the current platform is not
        // in the list.
        transform.GetChild(0).gameObject.SetActive(!enableOnPlatform);

        foreach(RuntimePlatform platform in platforms)
        {
            if(Application.platform == platform)
            {
                // For a listed platform with factorInMobile set, the child gets enableOnPlatform
                // only when settingMobile is 1 and, if enableInLevelsOnly is set, a scene whose
                // name starts with "Level" is active; in every other case it gets the opposite.
                // For example, on Android with mobile on, at the title screen, and
                // enableInLevelsOnly set, the child stays hidden when enableOnPlatform is true.
                if (factorInMobile)
                {
                    if (StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1)
                    {
                        if (MusicManager.GetActiveSceneNotStatistics().name.Substring(0, 5) != "Level" && enableInLevelsOnly)
                        {
                            transform.GetChild(0).gameObject.SetActive(!enableOnPlatform);
                            return;
                        }

                        transform.GetChild(0).gameObject.SetActive(enableOnPlatform);
                        return;
                    }
                    else
                    {
                        transform.GetChild(0).gameObject.SetActive(!enableOnPlatform);
                        return;
                    }
                }

                // Without factorInMobile, the child simply gets enableOnPlatform on any listed
                // platform.
                transform.GetChild(0).gameObject.SetActive(enableOnPlatform);
            }
        }
    }
}
