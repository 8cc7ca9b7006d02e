/*
 * Drives one TextMeshPro label from a saved value, a live timer or the frame rate, picked by
 * formatType and typeOfPlayerPref. Update recomputes the text every frame: saved values are read
 * from the static store on StatisticsManager, and the run timer subtracts that manager's startTime
 * from Time.time. The time and frame-rate readouts stay in the text at all times and are shown or
 * hidden by fading the label's alpha over 0.3 s. The Format methods are pure string builders,
 * except that FormatAsTimeUnlimited reads the static StatisticsManager.timeSpentInLevels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;

/// <summary>
/// Needs a TextMeshProUGUI on the same GameObject and a scene object named "Statistics Manager"
/// carrying a StatisticsManager, both looked up in Start.
/// </summary>
public class PlayerPrefDisplay : MonoBehaviour
{
    public enum FormatType
    {
        time,
        collectible,
        timeReadout,
        fpsReadout,
        achievement,
        unlimitedTime,
    }

    /// <summary>
    /// Says which getter of the save store is used; only some pairings with FormatType set text,
    /// and the others print a message each frame.
    /// </summary>
    public enum TypeOfPref
    {
        integer,
        floatingPoint,
        stringOfText
    }

    public TypeOfPref typeOfPlayerPref;
    public string playerPref;
    public FormatType formatType;

    TextMeshProUGUI textOutputted;
    UsefulMethods usefulMethods;
    StatisticsManager statisticsManager;

    private bool timeShown = false;
    private bool fpsShown = false;
    /// <summary>
    /// Fade progress of the readouts, kept in 0..1 and written straight into the label's alpha.
    /// </summary>
    private float percentToEndTime = 0f;
    private float percentToEndFPS = 0f;

    private float currentTime = 0f;
    private float mostRecentUpdate = 0f;
    /// <summary>
    /// Frames and seconds gathered since the last frame-rate sample; m_lastFramerate holds the last
    /// sample until the next one.
    /// </summary>
    private int m_frameCounter = 0;
    private float m_timeCounter = 0.0f;
    private float m_lastFramerate = 0.0f;
    public float m_refreshTime = 0.25f;

    private void Start()
    {
        // The lookups run in Start, so Update must not run before Start has filled these fields.
        textOutputted = GetComponent<TextMeshProUGUI>();
        usefulMethods = new UsefulMethods();
        statisticsManager = GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>();
    }

    void Update()
    {
        if (formatType == FormatType.time)
        {
            if (typeOfPlayerPref == TypeOfPref.integer)
            {
                print("Can't format integer to time!");
            }

            if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                textOutputted.text = FormatAsTime(StatisticsManager.PlayerPrefs.GetFloat(playerPref, 0.0f));
            }

            if (typeOfPlayerPref == TypeOfPref.stringOfText)
            {
                print("Can't format string to time!");
            }
        }
        else if (formatType == FormatType.unlimitedTime)
        {
            if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                textOutputted.text = FormatAsTimeUnlimited();
            }
        }
        else if (formatType == FormatType.collectible)
        {
            if (typeOfPlayerPref == TypeOfPref.integer)
            {
                print("Can't format integer to collectible!");
            }

            if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                print("Can't format integer to collectible!");
            }

            if (typeOfPlayerPref == TypeOfPref.stringOfText)
            {
                // Shows how many '1' flags the collectible string holds, not the string itself.
                textOutputted.text = FormatAsCollectible(StatisticsManager.PlayerPrefs.GetString(playerPref, ""));
            }
        }
        else if (formatType == FormatType.timeReadout)
        {
            if (Input.GetKeyDown(KeyCode.T))
            {
                // The T toggle only takes effect when the scene found through GASBINS has a name
                // whose first character is 'L'.
                if (SceneManager.GetSceneByBuildIndex(usefulMethods.GASBINS()).name[0] == 'L')
                {
                    timeShown = !timeShown;
                }
            }

            // After StatisticsManager.SetTimeBack, startTime is -3600, so this difference is at
            // least 3600 and FormatAsTime shows its placeholder.
            currentTime = Time.time - statisticsManager.startTime;

            textOutputted.text = FormatAsTime(currentTime);

            if (timeShown && SceneManager.GetSceneByBuildIndex(usefulMethods.GASBINS()).name[0] == 'L')
            {
                // 1 / (1 - 0.7) is about 3.33 per second, so going from alpha 0 to 1 takes 0.3 s;
                // outside an 'L' scene it fades out even if timeShown is true.
                percentToEndTime += 1f / (1f - .7f) * Time.deltaTime;
            }
            else
            {
                percentToEndTime -= 1f / (1f - .7f) * Time.deltaTime;
            }

            percentToEndTime = Mathf.Clamp(percentToEndTime, 0f, 1f);

            textOutputted.color = new Color(textOutputted.color.r, textOutputted.color.g, textOutputted.color.b, percentToEndTime);
        }
        else if (formatType == FormatType.achievement)
        {
            if (typeOfPlayerPref == TypeOfPref.integer)
            {
                print("Can't format integer to achievement!");
            }

            if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                print("Can't format integer to achievement!");
            }

            if (typeOfPlayerPref == TypeOfPref.stringOfText)
            {
                // The achievement format uses the same '1'-counting as collectibles.
                textOutputted.text = FormatAsCollectible(StatisticsManager.PlayerPrefs.GetString(playerPref, ""));
            }
        }
        else if (formatType == FormatType.fpsReadout)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                fpsShown = !fpsShown;
            }

            // Example: with m_refreshTime 0.25 and 60 frames per second, about 15 frames add up
            // before the else branch gives 15 / 0.25 = 60. The frame that takes the sample is not
            // counted.
            if (m_timeCounter < m_refreshTime)
            {
                m_timeCounter += Time.deltaTime;
                m_frameCounter++;
            }
            else
            {
                //This code will break if you set your m_refreshTime to 0, which makes no sense.
                m_lastFramerate = (float)m_frameCounter / m_timeCounter;
                m_frameCounter = 0;
                m_timeCounter = 0.0f;
            }

            textOutputted.text = Mathf.Round(m_lastFramerate).ToString();

            if (fpsShown)
            {
                percentToEndFPS += 1f / (1f - .7f) * Time.deltaTime;
            }
            else
            {
                percentToEndFPS -= 1f / (1f - .7f) * Time.deltaTime;
            }

            percentToEndFPS = Mathf.Clamp(percentToEndFPS, 0f, 1f);

            textOutputted.color = new Color(textOutputted.color.r, textOutputted.color.g, textOutputted.color.b, percentToEndFPS);

            // Copies this label's RGB and alpha onto a separate object named "FPS Text", found by
            // name every frame, so both fade together.
            GameObject.Find("FPS Text").GetComponent<TextMeshProUGUI>().color = new Color(textOutputted.color.r, textOutputted.color.g, textOutputted.color.b, percentToEndFPS);
        }
        else
        {
            // Shows the raw value through the getter that matches typeOfPlayerPref, for any
            // formatType not matched above.
            if (typeOfPlayerPref == TypeOfPref.integer)
            {
                textOutputted.text = StatisticsManager.PlayerPrefs.GetInt(playerPref, 0).ToString();
            }

            if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                textOutputted.text = StatisticsManager.PlayerPrefs.GetFloat(playerPref, 0f).ToString();
            }

            if (typeOfPlayerPref == TypeOfPref.stringOfText)
            {
                textOutputted.text = StatisticsManager.PlayerPrefs.GetString(playerPref, "").ToString();
            }
        }
    }

    public string FormatAsTime(float timeInSeconds)
    {
        // 3600 s and more, including the 3600 that StatisticsManager.ResetAllPrefs stores as "no
        // time yet", shows as "--:--.--".
        if (timeInSeconds >= 3600)
        {
            return "--:--.--";
        }

        // Rounds to whole milliseconds first, so that minutes, seconds and milliseconds come from
        // the same value.
        timeInSeconds = Mathf.Round(timeInSeconds * 1000f) / 1000f;

        int minutes = (int)Mathf.Floor(timeInSeconds / 60f);
        int seconds = (int)Mathf.Floor(timeInSeconds - minutes * 60);
        string stringSeconds = seconds.ToString();

        if (stringSeconds.Length == 1)
        {
            stringSeconds = "0" + seconds.ToString();
        }

        // Example: 75.5 gives minutes 1 and seconds 15, the remaining 0.5 gives 500, and the
        // result is "1:15.500". Minutes have no padding, while seconds are padded to two digits
        // and milliseconds to three.
        int milliseconds = Mathf.RoundToInt((timeInSeconds - minutes * 60 - seconds) * 1000);
        string stringMilliseconds = milliseconds.ToString();

        if (stringMilliseconds.Length == 1)
        {
            stringMilliseconds = "00" + stringMilliseconds.ToString();
        }
        else if (stringMilliseconds.Length == 2)
        {
            stringMilliseconds = "0" + stringMilliseconds.ToString();
        }

        return minutes.ToString() + ":" + stringSeconds.ToString() + "." + stringMilliseconds;
    }

    /// <summary>
    /// Has no upper limit and adds hours: 3725.25 gives hours 1, minutes 62 - 60 = 2, seconds
    /// 3725.25 - 120 - 3600 = 5, and milliseconds 250, so the result is "1:02:05.250". Hours are
    /// not padded.
    /// </summary>
    public string FormatAsTimeUnlimited()
    {
        float timeInSeconds = Mathf.Round(StatisticsManager.timeSpentInLevels * 1000f) / 1000f;

        int hours = (int)Mathf.Floor(timeInSeconds / 3600f);
        int minutes = (int)Mathf.Floor(timeInSeconds / 60f) - hours * 60;
        string stringMinutes = minutes.ToString();

        if (stringMinutes.Length == 1)
        {
            stringMinutes = "0" + stringMinutes.ToString();
        }

        int seconds = (int)Mathf.Floor(timeInSeconds - minutes * 60 - hours * 3600);
        string stringSeconds = seconds.ToString();
        

        if (stringSeconds.Length == 1)
        {
            stringSeconds = "0" + seconds.ToString();
        }

        int milliseconds = Mathf.RoundToInt((timeInSeconds - minutes * 60 - seconds - hours * 3600) * 1000);
        string stringMilliseconds = milliseconds.ToString();

        if (stringMilliseconds.Length == 1)
        {
            stringMilliseconds = "00" + stringMilliseconds.ToString();
        }
        else if (stringMilliseconds.Length == 2)
        {
            stringMilliseconds = "0" + stringMilliseconds.ToString();
        }

        return hours.ToString() + ":" + stringMinutes.ToString() + ":" + stringSeconds.ToString() + "." + stringMilliseconds;
    }

    /// <summary>
    /// Counts the '1' characters and ignores every other character, so "1010000000" gives "2" and
    /// an empty string gives "0".
    /// </summary>
    public string FormatAsCollectible(string rawPlayerPref)
    {
        int returnValue = 0;
        foreach(char c in rawPlayerPref)
        {
            if(c == '1')
            {
                returnValue += 1;
            }
        }

        return returnValue.ToString();
    }

    public string FormatAsAchievement(string rawPlayerPref)
    {
        for(int i = 0; i < 100; i++)
        {

        }

        return "eh";
    }
}
