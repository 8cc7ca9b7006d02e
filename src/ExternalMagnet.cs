/*
 * Pulls Player objects inside its trigger horizontally toward its own x position, optionally
 * following a ToggleBehavior switch. The Animator follows the switch at once, but a change only
 * takes effect on the force after forceDelay. An optional BuoyancyEffector2D is enabled together
 * with the force.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExternalMagnet : MonoBehaviour
{
    public GameObject activationObject;
    public ParticleSystem particles;
    public float attractionForce = 1f;
    public bool active = true;
    public float forceDelay = 0.5f;
    bool applyForce;
    bool activeLastFrame;

    List<GameObject> objectsInField = new List<GameObject>();

    Animator anim;

    void Start()
    {
        applyForce = active;
        activeLastFrame = active;
        anim = transform.parent.GetComponentInChildren<Animator>();
    }

    void LateUpdate()
    {
        if (activationObject != null)
        {
            active = activationObject.GetComponent<ToggleBehavior>().state == ToggleBehavior.ToggleState.active;

            if (activeLastFrame != active)
            {
                // Each change queues one flip of applyForce, so it ends up matching active again
                // even if the switch changes twice within the delay.
                StartCoroutine(DelayApplyForce());
            }

            activeLastFrame = active;
        }

        if (applyForce)
        {
            foreach (var obj in objectsInField)
            {
                // The direction is the sign of the object's x offset, negated: an object at x 3
                // with the magnet at x 1 gets (-1, 0) times attractionForce. It is set as
                // relativeForce, so it acts in the body's local frame.
                obj.GetComponent<ConstantForce2D>().relativeForce = new Vector2(obj.transform.position.x - transform.position.x, 0).normalized * -attractionForce;
            }
        }
        else
        {
            foreach (var obj in objectsInField)
            {
                obj.GetComponent<ConstantForce2D>().relativeForce = Vector2.zero;
            }
        }

        if (TryGetComponent<BuoyancyEffector2D>(out BuoyancyEffector2D buoyancy))
        {
            buoyancy.enabled = applyForce;
        }

        anim.SetBool("activated", active);
    }

    private IEnumerator DelayApplyForce()
    {
        yield return new WaitForSeconds(forceDelay);
        applyForce = !applyForce;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (!objectsInField.Contains(collision.gameObject))
            {
                objectsInField.Add(collision.gameObject);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Forces on every tracked object are cleared so the leaving one keeps none; the rest get
        // theirs back in the next LateUpdate.
        foreach (var obj in objectsInField)
        {
            obj.GetComponent<ConstantForce2D>().relativeForce = Vector2.zero;
        }

        if (collision.CompareTag("Player"))
        {
            if (objectsInField.Contains(collision.gameObject))
            {
                objectsInField.Remove(collision.gameObject);
            }
        }
    }
}
