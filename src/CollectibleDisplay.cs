/*
 * Writes a saved statistic into this object's text component every frame, reading it by key from
 * StatisticsManager.PlayerPrefs as an int, float or string. When formatAsTime is set, only floats
 * are shown, as minutes:seconds.centiseconds through FormatAsTime, and a stored 3600 shows dashes
 * instead. For ints and strings in that mode, a console message is printed each frame and the text
 * is left unchanged.
 */
using UnityEngine;
using TMPro;

public class CollectibleDisplay : MonoBehaviour
{
    public TypeOfPref typeOfPlayerPref;
    public string playerPref;
    public bool formatAsTime;

    TextMeshProUGUI textOutputted;

    UsefulMethods usefulMethods;

    /// <summary>
    /// Chooses which PlayerPrefs getter reads playerPref.
    /// </summary>
    public enum TypeOfPref
    {
        integer,
        floatingPoint,
        stringOfText,
    }

    // Start is called before the first frame update
    void Start()
    {
        textOutputted = GetComponent<TextMeshProUGUI>();
        usefulMethods = new UsefulMethods();
    }

    // Update is called once per frame
    void Update()
    {
        if (formatAsTime)
        {
            if (typeOfPlayerPref == TypeOfPref.integer)
            {
                print("Can't format integer to time!");
            }
            else if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                // Only an exact 3600 shows the dash placeholder; a missing key reads as 0 and
                // shows 0:00.00.
                if (StatisticsManager.PlayerPrefs.GetFloat(playerPref, 0f) == 3600f)
                {
                    textOutputted.text = "--:--.--";
                }
                else
                {
                    textOutputted.text = FormatAsTime(StatisticsManager.PlayerPrefs.GetFloat(playerPref, 0f));
                }
            }
            else if (typeOfPlayerPref == TypeOfPref.stringOfText)
            {
                print("Can't format string to time!");
            }
        }
        else
        {
            if (typeOfPlayerPref == TypeOfPref.integer)
            {
                textOutputted.text = StatisticsManager.PlayerPrefs.GetInt(playerPref, 0).ToString();
            }
            else if (typeOfPlayerPref == TypeOfPref.floatingPoint)
            {
                textOutputted.text = StatisticsManager.PlayerPrefs.GetFloat(playerPref, 0f).ToString();
            }
            else if (typeOfPlayerPref == TypeOfPref.stringOfText)
            {
                textOutputted.text = StatisticsManager.PlayerPrefs.GetString(playerPref, "").ToString();
            }
        }
        
    }

    /// <summary>
    /// Returns whole minutes, then seconds padded to two digits, then centiseconds.
    /// Example: 75.5 becomes "1:15.50", and 61.05 becomes "1:01.05".
    /// </summary>
    public string FormatAsTime(float timeInSeconds)
    {
        // Rounding to centiseconds first carries 59.996 into "1:00.00" instead of "0:59.100".
        timeInSeconds = Mathf.Round(timeInSeconds * 100f) / 100f;
        int minutes = Mathf.FloorToInt(timeInSeconds / 60);
        int seconds = (int)Mathf.Floor(timeInSeconds - (minutes * 60));
        string secondsString = seconds.ToString();
        // Pads single-digit seconds, so 5 becomes 05; a value that is already two digits is kept.
        if (secondsString.Length != 2) secondsString = "0" + seconds.ToString();
        // Centiseconds come from what remains after whole minutes and seconds: 125.07 gives
        // minutes 2, seconds 5 and remainder 0.07, which becomes 7.
        int centiseconds = Mathf.RoundToInt((timeInSeconds - (minutes * 60) - seconds) * 100);
        string centisecondsString = centiseconds.ToString();
        // Pads to two digits, so 7 becomes 07 and 125.07 returns 2:05.07.
        if (centisecondsString.Length != 2) centisecondsString = "0" + centisecondsString;
        return minutes.ToString() + ":" + secondsString + "." + centisecondsString;
    }
}
