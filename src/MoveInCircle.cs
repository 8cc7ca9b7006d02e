/*
 * Each frame places the object on a circle of the given radius around origin or around the
 * parent's position. The angle is Time.time * speed in radians, and z is set to 0 by the Vector2
 * assignment.
 */
using UnityEngine;

public class MoveInCircle : MonoBehaviour
{
    public float radius;
    public float speed;
    public float rotationSpeed;

    public Vector2 origin;

    public bool isInverted;
    public bool originAtParent;
    public bool collectible;

    private float rotation;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The inverted form (cos, sin) starts at the right-hand point and turns counterclockwise
        // for a positive speed. The normal form (sin, cos) starts at the top and turns clockwise.
        if (isInverted)
        {
            if (originAtParent)
            {
                transform.position = (Vector2)transform.parent.position + new Vector2(Mathf.Cos(Time.time * speed) * radius, Mathf.Sin(Time.time * speed) * radius);
            }
            else
            {
                // origin is a world position.
                transform.position = origin + new Vector2(Mathf.Cos(Time.time * speed) * radius, Mathf.Sin(Time.time * speed) * radius);
            }
        }
        else
        {
            if (originAtParent)
            {
                transform.position = (Vector2)transform.parent.position + new Vector2(Mathf.Sin(Time.time * speed) * radius, Mathf.Cos(Time.time * speed) * radius);
            }
            else
            {
                transform.position = origin + new Vector2(Mathf.Sin(Time.time * speed) * radius, Mathf.Cos(Time.time * speed) * radius);
            }
        }

        // rotation grows by 120 degrees per second, so a rotationSpeed of 1 spins the object at
        // 120°/s and 0.5 at 60°/s.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation * rotationSpeed));
        rotation += Time.deltaTime * 120;
    }
}
