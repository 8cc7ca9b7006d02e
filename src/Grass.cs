/*
 * Sets the Animator's playback speed each frame to sin(time)+1, so it swings between 0 and 2 about
 * every 6.3 seconds.
 */
using UnityEngine;

public class Grass : MonoBehaviour
{
    public float speed = 1;
    float targetSpeed;

    void Start()
    {
        targetSpeed = speed;
    }

    void Update()
    {
        UpdateSpeed();

        GetComponent<Animator>().speed = speed;
    }


    void UpdateSpeed()
    {
        speed = Mathf.Sin(Time.time) + 1;
    }
}
