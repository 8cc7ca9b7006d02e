/*
 * Hides all three screens, then shows one: purchasePlease on Android, otherwise endOfDemo when
 * StatisticsManager.demo is set, otherwise whyAreYouHere.
 */
using UnityEngine;

public class PurchasePleaseScreenChooser : MonoBehaviour
{
    public GameObject purchasePlease;
    public GameObject endOfDemo;
    public GameObject whyAreYouHere;

    void Start()
    {
        purchasePlease.SetActive(false);
        endOfDemo.SetActive(false);
        whyAreYouHere.SetActive(false);
        if (Application.platform == RuntimePlatform.Android)
        {
            purchasePlease.SetActive(true);
        }

        else
        {
            if (StatisticsManager.demo)
            {
                endOfDemo.SetActive(true);
            }

            else
            {
                whyAreYouHere.SetActive(true);
            }
        }
    }
}
