/*
 * Detects nearby metal by casting short rays from points around the object's BoxCollider2D against
 * the metal layer mask. Update calls IsTouchingMetal each frame and stores its result in
 * isTouchingMetal; the same call refreshes the ceiling and wall flags and the change markers for
 * both walls. Sample points come from UsefulMethods.GetCorner, so Start must have run and the
 * object needs a BoxCollider2D before any call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetalInteraction : MonoBehaviour
{
    [Header("Variables")]
    public float metalDistanceCheck;
    public float ceilingDistanceCheck;
    /// <summary>
    /// Only colliders on these layers count as metal for every ray.
    /// </summary>
    public LayerMask metal;
    [Header("Readout")]
    public bool isTouchingMetal;

    private UsefulMethods usefulMethods;
    private BoxCollider2D collide;

    public GameObject objectAttachedTo;

    /// <summary>
    /// Set from the upward rays; floor hits have no flag of their own and only affect the returned
    /// value.
    /// </summary>
    public bool magnetizedToCeiling;
    public bool magnetizedToLeftWall;
    public bool magnetizedToRightWall;

    /// <summary>
    /// Set whenever the matching wall flag differs from its value on the previous call, whether
    /// contact began or ended, and cleared by the next call with no change.
    /// </summary>
    public bool leftLeftWallLastFrame;
    public bool leftRightWallLastFrame;

    private List<RaycastHit2D> rays = new List<RaycastHit2D>();

    private void Start()
    {
        usefulMethods = new UsefulMethods();
        collide = GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        isTouchingMetal = IsTouchingMetal();
    }

    /// <summary>
    /// Returns the flag from the most recent IsTouchingMetal call, not a fresh check.
    /// </summary>
    public bool MagnetizedToCeiling()
    {
        return magnetizedToCeiling;
    }

    /// <summary>
    /// Casts twelve rays, three in each direction, and returns true if any of them hits the metal
    /// layers.
    /// </summary>
    public bool IsTouchingMetal()
    {
        Vector2 magnetTangent = new Vector2();
        Vector2 magnetAngled = new Vector2();
        Vector2 magnetTetra = new Vector2();
        Vector2 magnetTetraNeg = new Vector2();
        Vector2 magnetTetraCeiling = new Vector2();

        magnetTangent = usefulMethods.GetCorner(collide, -1f, 1f);
        magnetAngled = usefulMethods.GetCorner(collide, -0.9f, 1f);
        magnetTetra = usefulMethods.GetCorner(collide, 0f, 1f);
        magnetTetraNeg = usefulMethods.GetCorner(collide, 1f, 1f);
        magnetTetraCeiling = usefulMethods.GetCorner(collide, 0.9f, 1f);

        Vector2 magnetTangent2 = usefulMethods.GetCorner(collide, -1f, -1f);
        Vector2 magnetAngled2 = usefulMethods.GetCorner(collide, 0f, -1f);
        Vector2 magnetTetra2 = usefulMethods.GetCorner(collide, 1f, -1f);

        Vector2 magnetTangent3 = usefulMethods.GetCorner(collide, -1f, 0f);

        Vector2 magnetTangent4 = usefulMethods.GetCorner(collide, 1f, 0f);

        // Upward rays start at y argument 1 with x -0.9, 0.9 and 0; rightward at x 1 with y 1, 0
        // and -1; leftward at x -1 with y -1, 0 and 1; downward at y -1 with x -0.5, 0.5 and 0.
        RaycastHit2D ceilingMagnetism = Physics2D.Raycast(magnetAngled, Vector2.up, ceilingDistanceCheck, metal);
        RaycastHit2D ceilingMagnetism2 = Physics2D.Raycast(magnetTetraCeiling, Vector2.up, ceilingDistanceCheck, metal);
        RaycastHit2D wallMagnetism1 = Physics2D.Raycast(magnetTetraNeg, Vector2.right, metalDistanceCheck, metal);
        RaycastHit2D wallMagnetism2 = Physics2D.Raycast(magnetTangent4, Vector2.right, metalDistanceCheck, metal);
        RaycastHit2D wallMagnetism3 = Physics2D.Raycast(magnetTetra2, Vector2.right, metalDistanceCheck, metal);
        RaycastHit2D floorMagnetism1 = Physics2D.Raycast(usefulMethods.GetCorner(collide, -0.5f, -1f), Vector2.down, metalDistanceCheck, metal);
        RaycastHit2D floorMagnetism2 = Physics2D.Raycast(usefulMethods.GetCorner(collide, 0.5f, -1f), Vector2.down, metalDistanceCheck, metal);
        RaycastHit2D wallMagnetism4 = Physics2D.Raycast(magnetTangent2, Vector2.left, metalDistanceCheck, metal);
        RaycastHit2D wallMagnetism5 = Physics2D.Raycast(magnetTangent3, Vector2.left, metalDistanceCheck, metal);
        RaycastHit2D wallMagnetism6 = Physics2D.Raycast(magnetTangent, Vector2.left, metalDistanceCheck, metal);
        RaycastHit2D floorMagnetism3 = Physics2D.Raycast(magnetAngled2, Vector2.down, metalDistanceCheck, metal);
        RaycastHit2D ceilingMagnetism3 = Physics2D.Raycast(magnetTetra, Vector2.up, ceilingDistanceCheck, metal);

        // Debug.DrawRay only draws lines in the editor's Scene view and has no effect on
        // detection.
        Debug.DrawRay(magnetTangent, Vector2.up * ceilingDistanceCheck, Color.red);
        Debug.DrawRay(magnetTetraNeg, Vector2.up * ceilingDistanceCheck, Color.red);
        Debug.DrawRay(magnetTetraNeg, Vector2.right * metalDistanceCheck);
        Debug.DrawRay(magnetTangent4, Vector2.right * metalDistanceCheck);
        Debug.DrawRay(magnetTetra2, Vector2.right * metalDistanceCheck);
        Debug.DrawRay(usefulMethods.GetCorner(collide, -0.5f, -1f), Vector2.down * metalDistanceCheck);
        Debug.DrawRay(usefulMethods.GetCorner(collide, 0.5f, -1f), Vector2.down * metalDistanceCheck);
        Debug.DrawRay(magnetTangent2, Vector2.left * metalDistanceCheck);
        Debug.DrawRay(magnetTangent3, Vector2.left * metalDistanceCheck);
        Debug.DrawRay(magnetTangent, Vector2.left * metalDistanceCheck);
        Debug.DrawRay(magnetAngled2, Vector2.down * metalDistanceCheck);
        Debug.DrawRay(magnetTetra, Vector2.up * ceilingDistanceCheck, Color.red);

        // Any of the three upward hits magnetizes to the ceiling.
        if (ceilingMagnetism || ceilingMagnetism3 || ceilingMagnetism2)
        {
            magnetizedToCeiling = true;
        }
        else
        {
            magnetizedToCeiling = false;
        }

        // Keeping the old value lets the comparison below mark a change in either direction for
        // this call only. Since every call updates the stored state, a second call in the same
        // frame would clear the marker.
        bool wasMagnetizedToRightWall = magnetizedToRightWall;

        if (wallMagnetism1 || wallMagnetism2 || wallMagnetism3)
        {
            magnetizedToRightWall = true;
        }
        else
        {
            magnetizedToRightWall = false;
        }

        if (magnetizedToRightWall != wasMagnetizedToRightWall)
        {
            leftRightWallLastFrame = true;
        }
        else
        {
            leftRightWallLastFrame = false;
        }

        // Same change detection for the left wall, using the three leftward rays.
        bool wasMagnetizedToLeftWall = magnetizedToLeftWall;

        if (wallMagnetism4 || wallMagnetism5 || wallMagnetism6)
        {
            magnetizedToLeftWall = true;
        }
        else
        {
            magnetizedToLeftWall = false;
        }

        if (magnetizedToLeftWall != wasMagnetizedToLeftWall)
        {
            leftLeftWallLastFrame = true;
        }
        else
        {
            leftLeftWallLastFrame = false;
        }

        // Floor rays count toward the result though they set no flag, so standing on metal alone
        // returns true with every magnetized flag false.
        if (ceilingMagnetism || ceilingMagnetism2 ||
            wallMagnetism1 || wallMagnetism2 || wallMagnetism3 ||
            floorMagnetism1 || floorMagnetism2 ||
            wallMagnetism4 || wallMagnetism5 || wallMagnetism6 ||
            floorMagnetism3 ||
            
            ceilingMagnetism3)
        {
            return true;
        }
        else
        {
            return false;
        }

        
    }
}
