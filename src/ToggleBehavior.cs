/*
 * A switch that flips each time a Player enters its trigger. On every physics step the flipped
 * flag sets the state, progress ramps toward 1 while active and toward 0 while inactive, and the
 * state goes to an Animator. ExternalMagnet reads state to drive its force.
 */
using UnityEngine;

public class ToggleBehavior : MonoBehaviour
{
    public enum ToggleState { inactive, active }

    [Header("State Readout")]
    public ToggleState state;

    [Header("Pressing")]
    public float secondsToActivate;
    public float secondsToDeactivate;

    [Header("Positions")]
    public Vector2 unpressed;
    public Vector2 pressed;

    [Header("Animation")]
    public GameObject animatorObject;
    private Animator anim;

    [Header("Audio")]
    public GameObject activeSound;
    public GameObject inactiveSound;

    //local variables
    public float percentToEnd;

    bool onToggle;
    bool isActive;

    private void Start()
    {
        anim = animatorObject.GetComponent<Animator>();
        state = ToggleState.inactive;
        isActive = false;
        percentToEnd = 0f;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Each entry flips the flag, so a player leaving and re-entering toggles it again;
            // leaving alone changes nothing.
            isActive = !isActive;
        }
        if (isActive && StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
        {
            activeSound.GetComponent<AudioSource>().Play();
        }
        if (!isActive && StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
        {
            inactiveSound.GetComponent<AudioSource>().Play();
        }
    }

    void FixedUpdate()
    {
        if (isActive)
        {
            state = ToggleState.active;
        }
        else
        {
            state = ToggleState.inactive;
        }

        if (state == ToggleState.active)
        {
            // With secondsToActivate 1 and a 0.02 fixed step, progress gains 0.02 per step and
            // reaches 1 after 50 steps. IsPressed follows the state at once, not progress.
            percentToEnd += (1 / secondsToActivate) * Time.fixedDeltaTime;
        }
        else
        {
            percentToEnd -= (1 / secondsToDeactivate) * Time.fixedDeltaTime;
        }
        percentToEnd = Mathf.Clamp(percentToEnd, 0f, 1f);

        anim.SetInteger("state", (int)state);
    }

    public bool IsPressed()
    {
        if (state == ToggleState.active)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public float PercentToPressed()
    {
        return percentToEnd;
    }
}
