/*
 * At start, writes prefix plus the iOS or general version string into this object's
 * TextMeshProUGUI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildVersionDisplay : MonoBehaviour
{
    public string prefix;
    public string version;
    public string iOSVersion;

    void Start()
    {
        GetComponent<TextMeshProUGUI>().text = prefix + (Application.platform == RuntimePlatform.IPhonePlayer ? iOSVersion : version);
    }
}
