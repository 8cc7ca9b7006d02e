using UnityEngine;
using UnityEngine.UI;
using static PlayerMovement;

/// <summary>
/// Continue button on the end screen; locked on the first visit until UnlockContinueButton is
/// called.
/// </summary>
public class EndScreen : MonoBehaviour
{
    public GameObject hint;
    public bool continueButtonLocked;
    // Start is called before the first frame update
    void Start()
    {
        //check if the player has seen the end screen yet. if they havent, lock the button
        if (StatisticsManager.PlayerPrefs.HasKey("seenEndScreen") && StatisticsManager.PlayerPrefs.GetInt("seenEndScreen", 0) == 1)
        {
            continueButtonLocked = false;
            GetComponent<Button>().interactable = true;
            hint.SetActive(false);
        }
        else
        {
            continueButtonLocked = true;
            GetComponent<Button>().interactable = false;
            hint.SetActive(true);
        }

        // Written after the check, so only the very first visit sees the locked button.
        StatisticsManager.PlayerPrefs.SetInt("seenEndScreen", 1);
    }

    public void UnlockContinueButton()
    {
        continueButtonLocked = false;
        GetComponent<Button>().interactable = true;
    }

    public void OpenFeedbackPage()
    {
        Application.OpenURL("https://feedback.example/form");
    }

    public void EmailDeveloper()
    {
        Application.OpenURL("mailto:contact@developer.example");
    }
}
