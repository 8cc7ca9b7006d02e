/*
 * At scene start, hides every assigned background and then shows one picked from the active scene
 * name returned by MusicManager.GetActiveSceneNotStatistics. A name starting with "Level N" or
 * "Chapter N" for N from 1 to 5 selects that chapter's object, and any other name selects
 * defaultBackground. Unassigned fields are skipped rather than used.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class BackgroundSwitcher : MonoBehaviour
{
    public GameObject defaultBackground;
    public GameObject chapter1;
    public GameObject chapter2;
    public GameObject chapter3;
    public GameObject chapter4;
    public GameObject chapter5;

    // Start is called before the first frame update
    void Start()
    {
        // Clearing all of them first leaves at most one background active once a branch below
        // turns its own on.
        if (defaultBackground != null)
        {
            defaultBackground.SetActive(false);
        }
        if (chapter1 != null)
        {
            chapter1.SetActive(false);
        }
        if (chapter2 != null)
        {
            chapter2.SetActive(false);
        }
        if (chapter3 != null)
        {
            chapter3.SetActive(false);
        }
        if (chapter4 != null)
        {
            chapter4.SetActive(false);
        }
        if (chapter5 != null)
        {
            chapter5.SetActive(false);
        }
        // Substring throws on names shorter than 7 characters, and the catch then falls through
        // to the default background.
        try
        {
            // Checks run in chapter order and the first match wins; for example "Level 2-5" gives
            // the substring "Level 2" and shows chapter2.
            if (MusicManager.GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 1" || MusicManager.GetActiveSceneNotStatistics().name.StartsWith("Chapter 1"))
            {
                if (chapter1 != null)
                {
                    chapter1.SetActive(true);
                }
                // Returns even when chapter1 is unassigned, so a matched chapter never falls back
                // to the default.
                return;
            }
            if (MusicManager.GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 2" || MusicManager.GetActiveSceneNotStatistics().name.StartsWith("Chapter 2"))
            {
                if (chapter2 != null)
                {
                    chapter2.SetActive(true);
                }
                return;
            }
            if (MusicManager.GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 3" || MusicManager.GetActiveSceneNotStatistics().name.StartsWith("Chapter 3"))
            {
                if (chapter3 != null)
                {
                    chapter3.SetActive(true);
                }
                return;
            }
            if (MusicManager.GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 4" || MusicManager.GetActiveSceneNotStatistics().name.StartsWith("Chapter 4"))
            {
                if (chapter4 != null)
                {
                    chapter4.SetActive(true);
                }
                return;
            }
            if (MusicManager.GetActiveSceneNotStatistics().name.Substring(0, 7) == "Level 5" || MusicManager.GetActiveSceneNotStatistics().name.StartsWith("Chapter 5"))
            {
                if (chapter5 != null)
                {
                    chapter5.SetActive(true);
                }
                return;
            }
        }
        catch
        {
            // Hit when the first Substring throws, which happens before any StartsWith check, so a
            // short name never reaches the Chapter tests.
            print("I guess the name is too short.");
        }

        // Reached when no chapter matched or the name was too short.
        if (defaultBackground != null)
        {
            defaultBackground.SetActive(true);
        }
    }
}
