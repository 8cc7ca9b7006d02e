/*
 * Shows or hides a confirmation button by switching its enabled and interactable flags together.
 * Start hides it, and ChangeAreYouSureText can relabel a child text as a deletion notice.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class AreYouSureButton : MonoBehaviour
{
    public float duration;
    public GameObject buttonObject;
    public bool visible;

    Button button;
    TextMeshProUGUI buttonText;

    float alphaTarget;

    // Start is called before the first frame update
    void Start()
    {
        button = buttonObject.GetComponent<Button>();
        buttonText = buttonObject.GetComponentInChildren<TextMeshProUGUI>();

        // Start sets the hidden state whatever the Inspector value is, so the first toggle makes
        // the button usable.
        visible = false;

        button.enabled = false;
        button.interactable = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ToggleButtonVisibility() { 
        visible = !visible;
        if (visible)
        {
            button.enabled = true;
            button.interactable = true;
        }
        else
        {
            button.enabled = false;
            button.interactable = false;
        }
    }

    public void ChangeAreYouSureText()
    {
        // Searches this object's children, not buttonObject's, and takes the first text component
        // found.
        GetComponentInChildren<TextMeshProUGUI>().text = "Data Deleted";
    }
}
