/*
 * Each frame, locks or unlocks a chapter-select button from saved progress in
 * StatisticsManager.PlayerPrefs. A continue button also writes text into a scene object named
 * CHAPTER TEXT: the saved level name, or a substitute label for two special values. It copies its
 * first child's text color there too. It locks when the saved chapter is below chapterNumber or no
 * level is saved. Other buttons lock on the chapter test alone and switch between textColor and a
 * fixed gray.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class ChapterButton : MonoBehaviour
{
    public int chapterNumber;

    public bool continueButton;
    /// <summary>
    /// White at alpha 100/255; non-continue buttons use it as the locked text color.
    /// </summary>
    public Color textColor = new Color(1f, 1f, 1f, 100f / 255f);

    Button button;
    TextMeshProUGUI buttonText;

    void Start()
    {
        
    }

    void Update()
    {
        // Components are fetched every frame, so both must exist on this object or its children
        // before the first Update.
        button = GetComponent<Button>();
        buttonText = button.GetComponentInChildren<TextMeshProUGUI>();

        if (continueButton)
        {

            if (StatisticsManager.PlayerPrefs.GetString("currentLevel", "") == "Coming Soon")
            {
                GameObject.Find("CHAPTER TEXT").GetComponent<TextMeshProUGUI>().text = "Thank You";
            }
            else if (StatisticsManager.PlayerPrefs.GetString("currentLevel", "") == "Purchase Please") {  
                GameObject.Find("CHAPTER TEXT").GetComponent<TextMeshProUGUI>().text = "Purchase Game";
            }
            else
            {
                GameObject.Find("CHAPTER TEXT").GetComponent<TextMeshProUGUI>().text = StatisticsManager.PlayerPrefs.GetString("currentLevel", "");
            }

            // With currentChapter 2 and chapterNumber 3 the button locks. A missing currentChapter
            // reads as 0 and locks any chapter above 0.
            if (StatisticsManager.PlayerPrefs.GetInt("currentChapter", 0) < chapterNumber || !StatisticsManager.PlayerPrefs.HasKey("currentLevel"))
            {
                button.enabled = false;
                button.interactable = false;

                buttonText.color = transform.GetChild(0).GetComponent<TextMeshProUGUI>().color;

                button.interactable = true;
                button.interactable = false;

                buttonText.transform.localPosition = Vector3.zero;

                GameObject.Find("CHAPTER TEXT").GetComponent<TextMeshProUGUI>().color = transform.GetChild(0).GetComponent<TextMeshProUGUI>().color;

            }
            else
            {
                button.enabled = true;
                button.interactable = true;


                buttonText.color = transform.GetChild(0).GetComponent<TextMeshProUGUI>().color;

                GameObject.Find("CHAPTER TEXT").GetComponent<TextMeshProUGUI>().color = transform.GetChild(0).GetComponent<TextMeshProUGUI>().color;

            }
        }
        else
        {
            if (StatisticsManager.PlayerPrefs.GetInt("currentChapter", 0) < chapterNumber)
            {
                button.enabled = false;
                button.interactable = false;

                buttonText.color = textColor;

            
            }
            else
            {
                button.enabled = true;
                button.interactable = true;
                // Unlocked chapter text is an opaque gray of 80/255 in each channel.
                buttonText.color = new Color(80f / 255f, 80f / 255f, 80f / 255f);
            }
        }

        


    }
}
