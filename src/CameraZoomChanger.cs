/*
 * Lets the player zoom an orthographic camera with the scroll wheel and pan it by right-dragging,
 * while R eases the view back to where it started. LateUpdate runs ScrollZoom then ClickDrag each
 * frame, after other updates.
 */
using UnityEngine;

public class CameraZoomChanger : MonoBehaviour
{

    public float sensitivity;
    public float speed;

    private float startZoom;
    private float targetSize;

    public float minMultiplier;
    public float maxMultiplier;

    private Vector3 origin;
    private Vector3 difference;

    public float slowSpeed;

    private Vector2 shrinking;
    private Vector3 startPos;

    private bool zooming;
    void Awake()
    {
        startZoom = Camera.main.orthographicSize;
        targetSize = Camera.main.orthographicSize;
        startPos = transform.position;
    }

    private void LateUpdate()
    {
        ScrollZoom();
        ClickDrag();
    }

    private void ClickDrag()
    {
        if (Input.GetKeyDown(KeyCode.R) || zooming)
        {
            // Once R starts a reset, zooming keeps it running on later frames until the position
            // is within 0.5 in x and 0.2 in y of startPos.
            transform.position = Vector3.Lerp(transform.position, startPos, 0.1f);
            if (Mathf.Abs(transform.position.x - startPos.x) <= 0.5f && Mathf.Abs(transform.position.y - startPos.y) <= 0.2f)
            {
                zooming = false;
            }
            else zooming = true;
        }

        else
        {
            if (Input.GetMouseButtonDown(1))
            {
                origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            else if (Input.GetMouseButton(1))
            {
                // Placing the camera at origin minus the cursor's offset from it keeps the world
                // point grabbed at press time under the cursor.
                difference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;
                Camera.main.transform.position = origin - difference;
            }
        }
    }

    private void ScrollZoom()
    {
        // The change is proportional to the current target; for example, a scroll of 1,
        // sensitivity 0.1 and a target of 5 give 4.5.
        targetSize -=
            Input.mouseScrollDelta.y *
            sensitivity *
            targetSize;

        Camera.main.orthographicSize = Mathf.SmoothStep(Camera.main.orthographicSize, targetSize, speed);

        // Bounded between minMultiplier and maxMultiplier times the size recorded in Awake.
        targetSize = Mathf
            .Clamp(
                targetSize,
                startZoom * minMultiplier,
                startZoom * maxMultiplier);
    }
}
