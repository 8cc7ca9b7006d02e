/*
 * A pressure plate that counts Player colliders standing in its trigger. On each physics step a 0
 * to 1 progress value ramps up while any are present and down otherwise. The plate's position
 * eases along that progress, and a three-band state derived from it goes to an Animator and is
 * exposed through IsPressed and PercentToPressed.
 */
using UnityEngine;

public class ButtonBehavior : MonoBehaviour
{
    public enum ButtonState { unpressed, beingPressed, pressed }

    [Header("Standard")]
    public bool standardPress;

    [Header("State Readout")]
    public ButtonState state;

    [Header("Pressing")]
    public float secondsToPress;
    public float secondsToDepress;

    [Header("Positions")]
    public Vector2 unpressed;
    public Vector2 pressed;

    [Header("Animation")]
    public GameObject animatorObject;
    private Animator anim;

    [Header("Audio")]
    public GameObject pressingSound;
    public GameObject pressedSound;

    //local variables
    public float percentToEnd;
    private int numberOnButton;

    private Vector2 startPos;
    private Vector2 targetPos;

    private float lastValue;

    private void Start()
    {
        anim = animatorObject.GetComponent<Animator>();
        state = ButtonState.unpressed;
        percentToEnd = 0f;
        startPos = transform.position;
        // The standard press travels 0.25 units straight down from where the plate started.
        targetPos = new Vector2(transform.position.x, transform.position.y - 0.25f);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Counted per collider, so a player with two colliders in the trigger adds two, and
            // the plate stays down until the count returns to zero.
            numberOnButton++;
            if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
            {
                pressingSound.GetComponent<AudioSource>().Play();
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            numberOnButton--;
            if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
            {
                pressingSound.GetComponent<AudioSource>().Play();
            }
        }
    }

    void FixedUpdate()
    {
        if (numberOnButton > 0)
        {
            // The rate is 1/secondsToPress per second: with 0.5 seconds and a 0.02 fixed step,
            // each step adds 0.04, so it takes 25 steps to go from 0 to 1. A zero duration divides
            // to infinity, and the clamp snaps progress straight to the end.
            percentToEnd += (1 / secondsToPress) * Time.fixedDeltaTime;
        }
        else
        {
            percentToEnd -= (1 / secondsToDepress) * Time.fixedDeltaTime;
        }
        percentToEnd = Mathf.Clamp(percentToEnd, 0f, 1f);

        if (standardPress)
        {
            // SmoothStep eases in and out along progress, and z is set to 0.
            transform.position = new Vector3(Mathf.SmoothStep(startPos.x, targetPos.x, percentToEnd), Mathf.SmoothStep(startPos.y, targetPos.y, percentToEnd));
        }
        else
        {
            transform.position = new Vector3(Mathf.SmoothStep(unpressed.x, pressed.x, percentToEnd), Mathf.SmoothStep(unpressed.y, pressed.y, percentToEnd));
        }

        // Progress of 0.9 and above is pressed, 0.05 and below is unpressed, and anything between
        // is beingPressed, so IsPressed turns true slightly before the plate fully settles.
        if (percentToEnd >= 0.9f)
        {
            state = ButtonState.pressed;
        }
        else if (percentToEnd <= 0.05f)
        {
            state = ButtonState.unpressed;
        }
        else
        {
            state = ButtonState.beingPressed;
        }
        
        anim.SetInteger("state", (int)state);
        lastValue = percentToEnd;
    }

    public bool IsPressed()
    {
        if (state == ButtonState.pressed)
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
