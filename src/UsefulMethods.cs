/*
 * Small helpers with no state: box collider corner points, decimal rounding, and the build index
 * of the scene in use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UsefulMethods
{
	public Vector2 GetCorner(BoxCollider2D boxCollider2D, float horizontal, float vertical)
    {
		// A horizontal and vertical of ±1 pick a corner, and 0 picks the centre. For example,
		// centre (2,3), extents (1,0.5) and (1,-1) give (3,2.5).
		float x = boxCollider2D.bounds.center.x + (horizontal * boxCollider2D.bounds.extents.x);
		float y = boxCollider2D.bounds.center.y + (vertical * boxCollider2D.bounds.extents.y);

		return new Vector2(x, y);
    }

    public float RoundToPlace(float value, int roundToPlace)
    {
        // Scales by 10^places, rounds and scales back: 3.14159 with 2 gives 314.159, then 314,
        // then 3.14; a negative place count rounds to tens and beyond.
        return (Mathf.Round(value * Mathf.Pow(10, roundToPlace)))/(Mathf.Pow(10, roundToPlace));
    }

    /// <summary>
    /// Returns the build index of the first loaded scene not named "Statistics Manager Scene", or 0
    /// if there is none.
    /// </summary>
    public int GASBINS()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name != "Statistics Manager Scene")
            {
                return SceneManager.GetSceneAt(i).buildIndex;
            }
        }

        return 0;
    }
}
