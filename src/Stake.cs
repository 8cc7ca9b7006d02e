/*
 * Moves a platform between the unactivated and activated positions each FixedUpdate, by linear or
 * smoothstep interpolation of percentToEnd. The value comes from a ButtonBehavior on
 * activationObject, or from its ToggleBehavior otherwise. After positioning, it adds its own
 * Rigidbody2D velocity to each direct child that has a Rigidbody2D.
 */
using UnityEngine;

public class Stake : MonoBehaviour
{
    [Header("Movement")]
    public bool smoothstep;

    [Header("Activation")]
    public GameObject activationObject;

    public Vector2 unactivated;
    public Vector2 activated;

    Rigidbody2D rb;
    ButtonBehavior button;
    ToggleBehavior toggle;

    bool usingButton;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        if (activationObject.TryGetComponent(out ButtonBehavior _))
        {
            button = activationObject.GetComponent<ButtonBehavior>();
            usingButton = true;
        }
        else
        {
            toggle = activationObject.GetComponent<ToggleBehavior>();
            usingButton = false;
        }
    }

    void FixedUpdate()
    {

        if (!smoothstep)
        {
            if (usingButton)
            {
                // At percentToEnd 0.5 both modes land midway; smoothstep differs by starting and
                // ending with zero slope.
                transform.position = Vector3.Lerp(unactivated, activated, button.percentToEnd);
            }
            else 
            {
                transform.position = Vector3.Lerp(unactivated, activated, toggle.percentToEnd);
            }
        }
        else
        {
            if (usingButton)
            {
                transform.position = new Vector2(Mathf.SmoothStep(unactivated.x, activated.x, button.percentToEnd), Mathf.SmoothStep(unactivated.y, activated.y, button.percentToEnd));
            }
            else
            {
                transform.position = new Vector2(Mathf.SmoothStep(unactivated.x, activated.x, toggle.percentToEnd), Mathf.SmoothStep(unactivated.y, activated.y, toggle.percentToEnd));
            }
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            // Only direct children are checked. The local rb hides the field, so this.rb is the
            // stake's own body.
            if (transform.GetChild(i).gameObject.TryGetComponent<Rigidbody2D>(out Rigidbody2D rb))
            {
                rb.linearVelocity += this.rb.linearVelocity;
            }
        }
    }
}
