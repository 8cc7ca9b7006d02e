/*
 * pressed follows the pointer entering and leaving the button; the down and up handlers do
 * nothing. Update turns pressedThisFrame on for one Update when pressed changes from false to
 * true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool pressed = false;
    public bool pressedThisFrame = false;

    private bool pressedLastFrame = false;

    public void OnPointerDown(PointerEventData eventData)
	{
		
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		pressed = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		pressed = false;
	}

    private void Update()
    {
        // Holding the button keeps pressedThisFrame false after the first frame, and leaving and
        // re-entering starts a new edge.
        if (!pressedLastFrame && pressed)
        {
			pressedThisFrame = true;
        }
		else
        {
			pressedThisFrame = false;
        }

		pressedLastFrame = pressed;
    }
}
