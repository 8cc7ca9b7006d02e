/*
 * Static helpers that pass fixed web and mail addresses, or any link a caller gives, to
 * Application.OpenURL, so UI buttons can open the feedback form, a mail draft or the game's store
 * page. The wishlist variant adds an anchor to the store page's purchase section.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using static MusicManager;
using static FadeControl;
using static UnityEngine.GraphicsBuffer;

public class Feedback : MonoBehaviour
{
    public static void OpenFeedbackPage()
    {
        Application.OpenURL("https://feedback.example/form");
    }

    public static void EmailDeveloper()
    {
        Application.OpenURL("mailto:contact@developer.example");
    }

    public static void OpenSteamPage()
    {
        Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/Synchronous/");
    }

    public static void OpenSteamPageToWishlist()
    {
        Application.OpenURL("https://store.steampowered.com/app/STEAM_APP_ID/Synchronous/#game_area_purchase");
    }

    public static void OpenLink(string link)
    {
        Application.OpenURL(link);
    }
}
