/*
 * Shows seven on-screen buttons only in the scene named Chapter Select when settingMobile is 1.
 * Each frame it copies their pressed flags into static booleans that other code can read without a
 * reference to this object.
 */
using UnityEngine;

public class KonamiMobile : MonoBehaviour
{
    /// <summary>
    /// Shared across all instances, so the last instance to update in a frame decides the values.
    /// </summary>
    public static bool up;
    public static bool down;
    public static bool left;
    public static bool right;
    public static bool b;
    public static bool a;
    public static bool start;

    public MobileButton buttonup;
    public MobileButton buttondown;
    public MobileButton buttonleft;
    public MobileButton buttonright;
    public MobileButton buttonb;
    public MobileButton buttona;
    public MobileButton buttonstart;

    void Update()
    {
        if (MusicManager.GetActiveSceneNotStatistics().name == "Chapter Select" && StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1)
        {
            buttonup.gameObject.SetActive(true);
            buttondown.gameObject.SetActive(true);
            buttonleft.gameObject.SetActive(true);
            buttonright.gameObject.SetActive(true);
            buttonb.gameObject.SetActive(true);
            buttona.gameObject.SetActive(true);
            buttonstart.gameObject.SetActive(true);
            up = buttonup.pressed;
            down = buttondown.pressed;
            left = buttonleft.pressed;
            right = buttonright.pressed;
            b = buttonb.pressed;
            a = buttona.pressed;
            start = buttonstart.pressed;
        }
        else
        {
            // The static flags are not reset when the buttons are hidden, so they keep the last
            // values copied.
            buttonup.gameObject.SetActive(false);
            buttondown.gameObject.SetActive(false);
            buttonleft.gameObject.SetActive(false);
            buttonright.gameObject.SetActive(false);
            buttonb.gameObject.SetActive(false);
            buttona.gameObject.SetActive(false);
            buttonstart.gameObject.SetActive(false);
        }
    }
}
