/*
 * Each frame, shows the instruction object for the current input method and hides the other two.
 * The method is a static shared by every instance, so setting it anywhere switches them all; it
 * starts as Keyboard, the enum's first value.
 */
using UnityEngine;

public class InputMethodInstructions : MonoBehaviour
{
    public enum InputMethod { Keyboard, Controller, Mobile}
    public static InputMethod inputMethod;

    public GameObject keyboard;
    public GameObject controller;
    public GameObject mobile;

    void Update()
    {
        if (inputMethod == InputMethod.Keyboard)
        {
            keyboard.SetActive(true);
            controller.SetActive(false);
            mobile.SetActive(false);
        }
        else if (inputMethod == InputMethod.Controller)
        {
            keyboard.SetActive(false);
            controller.SetActive(true);
            mobile.SetActive(false);
        }
        else if (inputMethod == InputMethod.Mobile)
        {
            keyboard.SetActive(false);
            controller.SetActive(false);
            mobile.SetActive(true);
        }
    }
}
