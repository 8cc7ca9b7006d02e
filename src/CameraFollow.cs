/*
 * Drives a 2D orthographic camera that follows the average position of a set of objects. It eases
 * in from a widened view when the level starts, and zooms back out when the level ends or fades
 * out. It can also switch to a scripted zoom toward a fixed point. Each frame, Update either runs
 * Zoom alone, or runs following, the entry and exit size transitions, optional auto-fit of the
 * view and magnet input handling. The shared percent field is the progress value for every size
 * transition and is reset whenever a new transition starts.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Progress of the current size transition; it starts at 1 so the first frames ease the size
    /// from startingSize * multiplier back to startingSize.
    /// </summary>
    private float percent = 1f;
    [Header("Is Static?")]
    public bool staticCamera;

    public bool allowDynamicZoom;

    [Header("Constraints")]
    public float UpperLimit;
    public float LowerLimit;
    public float RightLimit;
    public float LeftLimit;

    [Header("Offsets")]
    public float XOffset;
    public float YOffset;
    public float ZOffset;

    [Header("Movement")]

    public GameObject[] objectsToFollow;
    public List<GameObject> objectsToFollowList;

    public float smoothTime;
    public float maxSpeed;

    [Header("Starting Zoom")]
    public float multiplier;
    public float speed;

    public bool playTheTrack;

    public InputAction magnetize;

    public Vector3 zoomTarget = Vector3.zero;
    private Rigidbody2D rb;
    private float startingSize;
    /// <summary>
    /// -1 marks that Zoom has not yet captured the size it zooms from.
    /// </summary>
    private float startingZoomSize = -1f;
    /// <summary>
    /// Set on the first frame the level is ending or fading out, so the exit base size is captured
    /// only once.
    /// </summary>
    private bool lockedInExitSize;

    private float lastTimeMagnetButtonPressed;

    public bool zoom;

    private void OnEnable()
    {
        magnetize.Enable();
    }

    private void OnDisable()
    {
        magnetize.Disable();
    }

    private void Awake()
    {
        // Start and Movement read this list, while Expand and UnmagnetizeThem still read the
        // array.
        objectsToFollowList = new List<GameObject>(objectsToFollow);
    }

    private void Start()
    {
        if (objectsToFollowList.Count == 0)
        {
            this.enabled = false;
            return;
        }

        if (!staticCamera)
        {
            rb = GetComponent<Rigidbody2D>();
            // Snaps the camera straight to the mean position of the followed objects, so the first
            // frame does not glide in from the scene position.
            Vector2 sumPosition = Vector2.zero;
            foreach (GameObject o in objectsToFollowList)
            {
                sumPosition = new Vector2(sumPosition.x + o.transform.position.x, sumPosition.y + o.transform.position.y);
            }
            sumPosition /= objectsToFollowList.Count;
            transform.position = sumPosition;
        }

        startingSize = Camera.main.orthographicSize;

        // Example: a size of 5 and a multiplier of 2 open the view at 10, which the entry
        // transition in Update then eases back to 5.
        Camera.main.orthographicSize = startingSize * multiplier;
    }

    private void Update()
    {
        if (zoom)
        {
            Zoom();
        }

        else
        {
            if (!staticCamera)
            {
                Movement();
            }

            // Entry transition: while the level is neither ending nor fading out, percent falls
            // toward 0 at speed per second. With speed 0.5, the size takes 2 seconds to go from
            // startingSize * multiplier to startingSize.
            if (!(FindFirstObjectByType<LevelEnd>().ending) && !(FindFirstObjectByType<FadeControl>().state == FadeControl.FadeState.fadingOut))
            {
                if (percent != 0f)
                {
                    percent = Mathf.MoveTowards(percent, 0f, speed * Time.deltaTime);

                    Camera.main.orthographicSize = Mathf.SmoothStep(startingSize, startingSize * multiplier, percent);
                }
            }

            if (!lockedInExitSize)
            {
                // On the first exit frame, the current size becomes the new base and percent
                // restarts at 0, so the exit zoom grows from wherever the view is toward that size
                // times multiplier.
                if ((FindFirstObjectByType<LevelEnd>().ending) || (FindFirstObjectByType<FadeControl>().state == FadeControl.FadeState.fadingOut))
                {
                    lockedInExitSize = true;
                    startingSize = Camera.main.orthographicSize;
                    percent = 0f;
                }
            }


            // Either exit condition drives the same outward transition, and the entry branch above
            // is skipped in those frames, so the two never compete for percent.
            if (FindFirstObjectByType<LevelEnd>().ending)
            {
                percent = Mathf.MoveTowards(percent, 1f, speed * Time.deltaTime);
                Camera.main.orthographicSize = Mathf.SmoothStep(startingSize, startingSize * multiplier, percent);
            }
            else if (FindFirstObjectByType<FadeControl>().state == FadeControl.FadeState.fadingOut)
            {
                percent = Mathf.MoveTowards(percent, 1f, speed * Time.deltaTime);
                Camera.main.orthographicSize = Mathf.SmoothStep(startingSize, startingSize * multiplier, percent);
            }
            if (allowDynamicZoom)
            {
                Expand();
            }

            UnmagnetizeAll();
        }
    }

    private void UnmagnetizeAll()
    {
        bool magnetButtonPressed = false, magnetButtonHeldDown = false;
        
        // A stored setting of 1 selects the on-screen mobile magnet button instead of the bound
        // input action.
        if(StatisticsManager.PlayerPrefs.GetInt("settingMobile", 0) == 1)
        {
            magnetButtonPressed = MobileControlsController.mobileMagnet;
            magnetButtonHeldDown = MobileControlsController.mobileMagnetHeldDown;
        }else
        {
            magnetButtonPressed = magnetize.WasPressedThisFrame();
            // Held counts only when the action reads exactly 1.
            magnetButtonHeldDown = magnetize.ReadValue<float>() == 1;
        } 
        
        if (magnetButtonPressed)     
            lastTimeMagnetButtonPressed = Time.time;         
        
        
        // The Animator's magnet flag mirrors the held state each frame; releasing it also clears
        // playTheTrack, which PlayTheMusic may have set.
        GetComponent<Animator>().SetBool("magnet", magnetButtonHeldDown);             
        if (!GetComponent<Animator>().GetBool("magnet"))        
            playTheTrack = false;
        
    }

    public void CollectibleEffect()
    {
        GetComponent<Animator>().SetTrigger("collectible");
    }
    public void UnmagnetizeThem()
    {
        foreach (GameObject g in objectsToFollow)
        {
            if (g.TryGetComponent<PlayerMovement>(out PlayerMovement p))
            {
                p.magnetized = false;
            }
        }
    }

    private void Movement()
    {
        if (objectsToFollowList.Count != 0)
        {
            Vector2 sumPosition = Vector2.zero;
            foreach (GameObject o in objectsToFollowList)
            {
                sumPosition = new Vector2(sumPosition.x + o.transform.position.x, sumPosition.y + o.transform.position.y);
            }
            sumPosition /= objectsToFollowList.Count;
            // The smoothing velocity is seeded from the Rigidbody2D's current velocity each frame,
            // and the value SmoothDamp updates is not written back.
            Vector3 vel = rb.linearVelocity;

            transform.position = Vector3.SmoothDamp(transform.position, sumPosition, ref vel, smoothTime, maxSpeed, Time.deltaTime);
            // Offsets are added before clamping, so the limits bound the final position; z is set
            // to ZOffset outright.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x + XOffset, LeftLimit, RightLimit), Mathf.Clamp(transform.position.y + YOffset, LowerLimit, UpperLimit), ZOffset);
        }
    }

    private void Zoom()
    {
        // The first Zoom call records the current size and restarts percent, so the zoom begins
        // from whatever size the camera had.
        if (startingZoomSize == -1f)
        {
            startingZoomSize = Camera.main.orthographicSize;
            percent = 0f;
        }
        Vector2 sumPosition = zoomTarget;
        // A factor of 0.3 * deltaTime moves only a small share of the remaining distance each
        // frame, giving an eased approach.
        transform.position = Vector3.Lerp(transform.position, sumPosition, 0.3f * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, transform.position.y, -10);
        percent = Mathf.MoveTowards(percent, 1f, speed * Time.deltaTime);
        // The target size is 70% of startingSize; for example, 5 gives 3.5.
        Camera.main.orthographicSize = Mathf.SmoothStep(startingZoomSize, startingSize * (0.7f), percent);
    }

    private void Expand()
    {
        float sizeY = Camera.main.orthographicSize * 2.0f;
        float sizeX = sizeY * Camera.main.aspect;
        float size = Mathf.Sqrt(Mathf.Pow(sizeY, 2) + Mathf.Pow(sizeX, 2));

        float newSizeX = 0f;
        float newSizeY = 0f;
        float check = 0f;
        // Objects further outside the horizontal limits than half the view width are ignored, so
        // they cannot stretch the view.
        foreach (GameObject o in objectsToFollow)
        {
            //do this only if within the limits
            if (o.transform.position.x > RightLimit + Camera.main.orthographicSize * Camera.main.aspect || o.transform.position.x < LeftLimit - Camera.main.orthographicSize * Camera.main.aspect)
            {

            }
            else
            {

                // Each distance gets a 10% margin.
                check = Mathf.Abs((o.transform.position.x - transform.position.x) * 1.1f);
                if (check > newSizeX)
                {
                    newSizeX = check;
                }
            }
        }


        foreach (GameObject o in objectsToFollow)
        {
            //do this only if within the limits
            if (o.transform.position.y > UpperLimit + Camera.main.orthographicSize || o.transform.position.y < LowerLimit - Camera.main.orthographicSize)
            {

            }
            else
            {

                check = Mathf.Abs((o.transform.position.y - transform.position.y) * 1.1f);
                if (check > newSizeY)
                {
                    newSizeY = check;
                }
            }
        }

        // The horizontal need is converted to a height through aspect. Example: with aspect 1.78,
        // an object 8 units to the side gives 8.8 / 1.78 ≈ 4.9 and a vertical distance of 3 gives
        // 3.3, so a startingSize of 5 wins; the view never fits below startingSize.
        float newSize = Mathf.Max(newSizeX / Camera.main.aspect, startingSize, newSizeY);
        // Closes only a small fraction of the gap each frame.
        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, newSize, 0.1f * Time.deltaTime);
    }

    public void PlayTheMusic()
    {
        // The track flag is raised only while the magnet flag is held.
        if (GetComponent<Animator>().GetBool("magnet"))            
            playTheTrack = true;
        
    }

    public void StopTheMusic()
    {
        playTheTrack = false;
    }
    public void PlayTheCollectibleMusic()
    {
        FindFirstObjectByType<Collectible>().playTheTrack = true;
    }

    public void StopTheCollectibleMusic()
    {
        // Does nothing when the scene has no Collectible.
        if(FindFirstObjectByType<Collectible>() != null)
        FindFirstObjectByType<Collectible>().playTheTrack = false;
    }
}
