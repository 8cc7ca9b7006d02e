/*
 * Runs in edit mode as one-shot Inspector switches for a sibling Stake. Each flag, when ticked,
 * either copies this object's position into the Stake's unactivated or activated point or moves
 * the object to one of them, then clears itself.
 */
using UnityEngine;


[ExecuteInEditMode]
public class StakeValueSetter : MonoBehaviour
{
    [Header("Value Setting")]
    public bool setUnactivated;
    public bool setActivated;

    [Header("Go To Value")]
    public bool goToUnactivated;
    public bool goToActivated;

    Stake stakeComponent;

    void Start()
    {
        stakeComponent = GetComponent<Stake>();
    }

    void Update()
    {
        if (setUnactivated)
        {
            stakeComponent.unactivated = transform.position;
            setUnactivated = false;
        }
        if (setActivated)
        {
            stakeComponent.activated = transform.position;
            setActivated = false;
        }

        // Set flags run before go-to flags, so ticking both in one frame stores the current
        // position before moving.
        if (goToUnactivated)
        {
            transform.position = stakeComponent.unactivated;
            goToUnactivated = false;
        }
        if (goToActivated)
        {
            transform.position = stakeComponent.activated;
            goToActivated = false;
        }
    }
}
