/*
 * Marks itself activated while a Player overlaps its trigger, and tells that player's
 * PlayerMovement which goal it is on. Once LevelEnd starts ending the level, the player's goal
 * reference is left as it is. LevelEnd reads isActivated to decide completion, and a LevelEnd must
 * exist in the scene.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public bool isActivated;

    public Animator anim;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        anim.SetBool("active", false);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (!(FindFirstObjectByType<LevelEnd>().ending))
            {
                collision.gameObject.GetComponent<PlayerMovement>().goalActivating = this;
            }
            isActivated = true;
            anim.SetBool("active", true);
        }
    }

    /// <summary>
    /// Repeating the enter logic every physics step restores the player's reference if it was
    /// cleared while the player still overlaps this goal, for example by leaving another goal.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (!(FindFirstObjectByType<LevelEnd>().ending))
            {
                collision.gameObject.GetComponent<PlayerMovement>().goalActivating = this;
            }
            isActivated = true;
            anim.SetBool("active", true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (!(FindFirstObjectByType<LevelEnd>().ending))
            {
                collision.gameObject.GetComponent<PlayerMovement>().goalActivating = null;
            }
            isActivated = false;
            anim.SetBool("active", false);
        }
    }
}
