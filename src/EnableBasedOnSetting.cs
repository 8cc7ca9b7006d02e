/*
 * Applies a saved setting once at Start, where a stored int of 1 counts as on. Depending on
 * componentType, it turns a 2D light or a volume on or off, swaps a sprite between fog and
 * uniformFog, or activates this object. Nothing happens if StatisticsManager.PlayerPrefs is null
 * or prefType is not intPref. The fullGame case ignores pref and hides the object when FadeControl
 * reports full access.
 */
using UnityEngine;

public class EnableBasedOnSetting : MonoBehaviour
{
    public string pref;
    public PrefType prefType = PrefType.intPref;
    public ComponentType componentType;

    public bool disableOnToggleActivate;

    public Sprite fog;
    public Sprite uniformFog;

    public enum PrefType
    {
        floatPref,
        intPref,
        stringPref
    }

    public enum ComponentType
    {
        light2D,
        volume,
        gameObject,
        gameObjectForRealThisTime,
        fullGame
    }

    void Start()
    {
        if (StatisticsManager.PlayerPrefs == null) return;

        if (prefType == PrefType.intPref)
        {
            if (componentType == ComponentType.light2D)
                GetComponent<UnityEngine.Rendering.Universal.Light2D>().enabled = StatisticsManager.PlayerPrefs.GetInt(pref, 0) == 1;

            if (componentType == ComponentType.volume)
                GetComponent<UnityEngine.Rendering.Volume>().enabled = StatisticsManager.PlayerPrefs.GetInt(pref, 0) == 1;

            if (componentType == ComponentType.gameObject)
                GetComponent<SpriteRenderer>().sprite = StatisticsManager.PlayerPrefs.GetInt(pref, 0) == 1 ? uniformFog : fog;

            if (componentType == ComponentType.gameObjectForRealThisTime)
                gameObject.SetActive(disableOnToggleActivate ? StatisticsManager.PlayerPrefs.GetInt(pref, 0) != 1 : StatisticsManager.PlayerPrefs.GetInt(pref, 0) == 1);

            if (componentType == ComponentType.fullGame)
                gameObject.SetActive(!FadeControl.HasAccessToFullGame());
        }
    }
}
