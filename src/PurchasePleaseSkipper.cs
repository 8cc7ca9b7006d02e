/*
 * At Start, when FadeControl reports full-game access, this sets the fade exit to the next target
 * and moves there right away.
 */
using UnityEngine;

public class PurchasePleaseSkipper : MonoBehaviour
{
    void Start()
    {
        if (FadeControl.HasAccessToFullGame())
        {
            FindFirstObjectByType<FadeControl>().SetExitToNext();
            FindFirstObjectByType<FadeControl>().ToTarget();
        }
    }
}
