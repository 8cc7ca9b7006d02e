/*
 * Destroys a fragment when it starts touching a Hazard-tagged collider through a trigger contact,
 * ignoring such contacts for 0.25 s after Start, as timed by Wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FragmentBehavior : MonoBehaviour
{
    private bool ableToBeDestroyed;

    private void Start()
    {
        ableToBeDestroyed = false;
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.25f);
        ableToBeDestroyed = true;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Hazard") && ableToBeDestroyed == true)
        {
            Destroy(this.gameObject);
        }
    }

}
