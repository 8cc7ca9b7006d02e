/*
 * Keeps a list of game objects inside a 2D trigger whose tag or name appears in the tracking
 * lists. Leaving the trigger starts a delayed removal coroutine, stored per object in a
 * dictionary, so that re-entering before the delay ends can cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerBox : MonoBehaviour
{
    public List<string> tagsToTrack = new List<string>();
    public List<string> namesToTrack = new List<string>();

    public List<GameObject> objectsInTrigger = new List<GameObject>();

    public bool dontLoseTrackOfObjects;
    public float rememberObjectsForSeconds;

    /// <summary>
    /// Maps each object with a pending removal to its coroutine; an entry is cleared when re-entry
    /// cancels it or when the removal runs.
    /// </summary>
    private Dictionary<GameObject, Coroutine> removals = new Dictionary<GameObject, Coroutine>();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Coming back before a pending removal is due cancels it.
        if (removals.TryGetValue(collision.gameObject, out Coroutine removal))
        {
            StopCoroutine(removal);
            removals.Remove(collision.gameObject);
        }

        if (objectsInTrigger.Contains(collision.gameObject) == false)
        {
            if (tagsToTrack.Contains(collision.gameObject.tag) || namesToTrack.Contains(collision.gameObject.name))
            {
                objectsInTrigger.Add(collision.gameObject);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // When dontLoseTrackOfObjects is set, exits are ignored, so tracked objects stay in the
        // list.
        if (!dontLoseTrackOfObjects)
        {
            if (tagsToTrack.Contains(collision.gameObject.tag) || namesToTrack.Contains(collision.gameObject.name))
            {
                removals[collision.gameObject] = StartCoroutine(RemoveObject(collision.gameObject));
            }
        }
    }

    IEnumerator RemoveObject(GameObject obj)
    {
        yield return new WaitForSeconds(rememberObjectsForSeconds);
        objectsInTrigger.Remove(obj);
        removals.Remove(obj);
    }
}
