/*
 * Each frame, places this object at its parent's x and y, truncated toward zero to multiples of
 * pixelSize.
 */
using UnityEngine;

public class AccuratePixelator : MonoBehaviour
{
    public float pixelSize = 0.0625f;

    void Update()
    {
        float parentX = transform.parent.transform.position.x;
        float parentY = transform.parent.transform.position.y;

        transform.position = new Vector2(parentX - (parentX % pixelSize), parentY - (parentY % pixelSize));
    }
}
