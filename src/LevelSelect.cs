/*
 * Tracks the selected level in a static field and highlights it. Levels 1 to 5 map to the children
 * of holder1 and levels 6 to 10 to the children of holder2. Each child needs an ANIMATIONS child
 * with an Animator.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour
{
    public static int levelSelected = 1;
    public GameObject holder1;
    public GameObject holder2;

    /// <summary>
    /// Every highlight is cleared first, then the chosen one is set: level 7 lands on holder2's
    /// child index 1. A level above 10 leaves nothing highlighted and levelSelected unchanged.
    /// </summary>
    public void UpdateLevelSelected(int level)
    {
        for (int i = 0; i < holder1.transform.childCount; i++)
        {
            holder1.transform.GetChild(i).Find("ANIMATIONS").GetComponent<Animator>().SetBool("selected", false);
        }

        for (int i = 0; i < holder2.transform.childCount; i++)
        {
            holder2.transform.GetChild(i).Find("ANIMATIONS").GetComponent<Animator>().SetBool("selected", false);
        }

        if (level <= 5)
        {
            if (!holder1.transform.GetChild(level - 1).Find("ANIMATIONS").GetComponent<Animator>().GetBool("selected"))
            {
                levelSelected = level;
                holder1.transform.GetChild(level - 1).Find("ANIMATIONS").GetComponent<Animator>().SetBool("selected", true);
            }
            else
            {
                levelSelected = 1;
            }
        }
        else if (level <= 10)
        {
            if (!holder2.transform.GetChild(level - 6).Find("ANIMATIONS").GetComponent<Animator>().GetBool("selected"))
            {
                levelSelected = level;
                holder2.transform.GetChild(level - 6).Find("ANIMATIONS").GetComponent<Animator>().SetBool("selected", true);
            }
            else
            {
                levelSelected = 1;
            }
        }
    }

    public void ShowLevelSelect()
    {
        GetComponent<Animator>().SetBool("selected", true);
    }
}
