/*
 * Each frame, the Toggle on this object picks whether the desktop or the mobile object is active,
 * and the choice is written to "settingMobile" as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileToggle : MonoBehaviour
{
	public GameObject desktop;
	public GameObject mobile;

	private void Update()
	{
		if (GetComponent<Toggle>().isOn)
		{
			desktop.SetActive(false);
			mobile.SetActive(true);
            StatisticsManager.PlayerPrefs.SetInt("settingMobile", 1);
		}
		else
		{
			desktop.SetActive(true);
			mobile.SetActive(false);
            StatisticsManager.PlayerPrefs.SetInt("settingMobile", 0);
        }
	}
}
