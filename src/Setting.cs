/*
 * Ties a UI Toggle to an integer setting in the save store, where 1 is on and 0 is off. Start
 * loads the value, Update sets the Toggle's isOn back to the stored state every frame, and
 * ToggleToggle is the only shown path that flips the state and writes the new value to the store.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using TMPro;

public class Setting : MonoBehaviour
{
    public enum Type
    {
        toggle,
    }

    public Type type;
    public string pref;

    bool toggled = false;

    void Start()
    {
        if(type == Type.toggle)
        {
            // Loads the saved state into toggled, which Update shows on the Toggle.
            toggled = StatisticsManager.PlayerPrefs.GetInt(pref, 0) == 1;
            GetComponent<Toggle>().isOn = toggled;
        }
    }

    void Update()
    {
        if (type == Type.toggle)
        {
            // Because this runs every frame, any change made to the Toggle by other means is
            // overwritten on the next frame.
            GetComponent<Toggle>().isOn = toggled;
        }
    }

    public void ToggleToggle()
    {
        toggled = !toggled;

        StatisticsManager.PlayerPrefs.SetInt(pref, toggled ? 1 : 0);
        print($"Set PlayerPref {pref} to {(toggled ? 1 : 0)}");
    }
}
