/*
 * Ends the level once every listed goal reports isActivated. It then resets the temporaryCollect
 * pref, slows and magnetizes every player and plays each goal's finished animation. After two
 * seconds it asks FadeControl to move to the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelEnd : MonoBehaviour
{
    public GameObject[] goals;
    public bool isFinished;
    public bool ending;
    public GameObject fade;
    float endTime;

    private void Start()
    {
        foreach (var goal in goals)
        {
            goal.GetComponentInChildren<Animator>().SetBool("finished", false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Skipped once ending is set, which keeps the finish sequence from running more than once.
        // An empty goals array counts as finished on the first frame.
        if (!ending)
        {
            isFinished = true;

            foreach (var goal in goals)
            {
                if (!goal.GetComponent<Goal>().isActivated)
                {
                    isFinished = false;
                    break;
                }
            }
        }

        if (isFinished)
        {
            endTime = Time.time;
            isFinished = false;
            ending = true;

            StatisticsManager.PlayerPrefs.SetInt("temporaryCollect", 0);
            StatisticsManager.PlayerPrefs.Save();

            foreach (var player in FindObjectsByType<PlayerMovement>(FindObjectsSortMode.None))
            {
                // Halves each player's current velocity and sets the falling animation on the
                // player's first child.
                player.GetComponent<Rigidbody2D>().linearVelocity /= 2;
                player.magnetized = true;
                player.transform.GetChild(0).GetComponent<Animator>().SetInteger("state", (int)PlayerMovement.MovementState.falling);
            }

            foreach (var goal in goals)
            {
                goal.GetComponent<Goal>().anim.SetBool("finished", true);
            }

            StartCoroutine(WaitToFadeOut());
        }
    }

    IEnumerator WaitToFadeOut()
    {
        yield return new WaitForSeconds(2f);
        fade.GetComponent<FadeControl>().SetExitToNext();
        fade.GetComponent<FadeControl>().FadeOut();
    }
}
