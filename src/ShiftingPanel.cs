/*
 * Moves this object between the unactivated and activated positions with smoothstep easing in
 * LateUpdate. The easing is driven by percentToEnd from a ButtonBehavior on activationObject, or
 * from its ToggleBehavior when there is no ButtonBehavior.
 */
using UnityEngine;

public class ShiftingPanel : MonoBehaviour
{
    [Header("Activation")]
    public GameObject activationObject;

    public Vector2 unactivated;
    public Vector2 activated;

    ButtonBehavior button;
    ToggleBehavior toggle;

    bool usingButton;

    void Start()
    {
        // A ButtonBehavior takes precedence; otherwise activationObject is expected to carry a
        // ToggleBehavior, which is read every frame.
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

    void LateUpdate()
    {
        if (usingButton)
        {
            // Assigning a Vector2 sets a world position with z set to 0.
            transform.position = new Vector2(Mathf.SmoothStep(unactivated.x, activated.x, button.percentToEnd), Mathf.SmoothStep(unactivated.y, activated.y, button.percentToEnd));
        }
        else
        {
            transform.position = new Vector2(Mathf.SmoothStep(unactivated.x, activated.x, toggle.percentToEnd), Mathf.SmoothStep(unactivated.y, activated.y, toggle.percentToEnd));
        }
    }
}
