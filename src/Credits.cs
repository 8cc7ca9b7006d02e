/*
 * Sets y to start, then each frame moves the object along its local y by speed units per second,
 * or twice that while speedAction reads 1. Once y is at or below stop, it is held at stop.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Credits : MonoBehaviour
{
	public float start;
	public float stop;
	public float speed;

	public InputAction speedAction;

	private void OnEnable()
	{
		speedAction.Enable();
	}

	void OnDisable()
	{
		speedAction.Disable();
	}

	void Start()
    {
		transform.position = new Vector2(transform.position.x, start);
    }

    void Update()
    {
        if (speedAction.ReadValue<float>() == 1)
        {
			transform.Translate(0, 2 * speed * Time.deltaTime, 0);
		}
		else
        {
			transform.Translate(0, speed * Time.deltaTime, 0);
		}

		if (transform.position.y <= stop)
        {
			transform.position = new Vector2(transform.position.x, stop);
        }

    }
}
