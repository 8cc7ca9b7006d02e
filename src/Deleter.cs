/*
 * A zone that shows progress while a Player stands in it. When Delete is called, it restarts
 * either every Player-tagged object or one chosen object through PlayerMovement.Die. Its state is
 * pushed to an Animator each LateUpdate, and goodToGo keeps a player who stays inside after a
 * deletion from starting progress again until they leave and re-enter.
 */
using UnityEngine;

public class Deleter : MonoBehaviour
{
    public enum DeleterState { inactive, inProgress, deleted }

    public DeleterState deleterState;

    public GameObject objectToRestart;
    public bool restartAll;
    public GameObject animations;

    [Header("Audio")]
    public GameObject deletingSound;
    public GameObject deletedSound;

    public bool goodToGo = true;
    public bool achievementDeleted;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            goodToGo = true;
            // Audio plays only when settingAudioOn is 1; a missing setting reads as 0, so the
            // default is silent.
            if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
            {
                deletingSound.GetComponent<AudioSource>().Play();
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && goodToGo)
        {
            deleterState = DeleterState.inProgress;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            deleterState = DeleterState.inactive;
            if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
            {
                deletingSound.GetComponent<AudioSource>().Stop();
            }
        }
    }

    private void LateUpdate()
    {
        // The enum's order gives the animator values: inactive 0, inProgress 1, deleted 2.
        animations.GetComponent<Animator>().SetInteger("state", (int)deleterState);
    }

    public void Delete()
    {
        if (restartAll)
        {
            foreach (var player in GameObject.FindGameObjectsWithTag("Player"))
            {
                player.GetComponent<PlayerMovement>().Die();
            }
        }
        else
        {
            objectToRestart.GetComponent<PlayerMovement>().Die();
            // Set only on the single-object path.
            achievementDeleted = true;
        }

        deleterState = DeleterState.inactive;
        goodToGo = false;
        if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
        {
            deletedSound.GetComponent<AudioSource>().Play();
        }
    }
}
