/*
 * Each frame converts the four MobileButton states into static values that other code can read
 * without a reference to this object. Because the values are static, every instance writes to the
 * same fields.
 */
using UnityEngine;

public class MobileControlsController : MonoBehaviour
{
    public static float rawMobileAxis;
    public static float mobileJump;
    public static float mobileJumpPressedThisFrame;
    public static bool mobileMagnet;
    public static bool mobileMagnetHeldDown;

    public MobileButton mobileLeftButton;
    public MobileButton mobileRightButton;
    public MobileButton mobileJumpButton;
    public MobileButton mobileMagnetButton;

    private void Update()
    {
        // Left alone gives -1 and right alone gives 1; both or neither give 0.
        if (mobileLeftButton.pressed && !mobileRightButton.pressed)
        {
            rawMobileAxis = -1f;
        }
        else if (mobileRightButton.pressed && !mobileLeftButton.pressed)
        {
            rawMobileAxis = 1f;
        }
        else
        {
            rawMobileAxis = 0f;
        }

        // Jump values are floats of 1 or 0, which can stand in for an axis-style read.
        if (mobileJumpButton.pressed)
        {
            mobileJump = 1f;
        }
        else
        {
            mobileJump = 0f;
        }

        if (mobileJumpButton.pressedThisFrame)
        {
            mobileJumpPressedThisFrame = 1f;
        }
        else
        {
            mobileJumpPressedThisFrame = 0f;
        }

        // mobileMagnet is true only on the frame of a new press, while mobileMagnetHeldDown stays
        // true for as long as the button is held.
        if (mobileMagnetButton.pressedThisFrame)
        {
            mobileMagnet = true;
        }
        else
        {
            mobileMagnet = false;
        }

        if (mobileMagnetButton.pressed)
        {
            mobileMagnetHeldDown = true;
        }
        else
        {
            mobileMagnetHeldDown = false;
        }
    }
}
