/*
 * Each frame, rawSine is set to sin(Time.time * pulseSpeed) / 2 + 0.5, a value between 0 and 1.
 * Start derives the range and offset from max and min; for example, min 0.2 and max 1 give a range
 * of 0.8 and an offset of 0.2.
 */
using UnityEngine;

public class Pulse : MonoBehaviour
{
	public float pulseSpeed;
	public float max;
	public float min;

	private float rawSine;
	private float weightRange;
	private float weightOffset;

    void Start()
    {
		weightRange = max - min;
		weightOffset = min;
		rawSine = ((Mathf.Sin(Time.time) / 2) + 0.5f) / pulseSpeed;
	}

    void Update()
    {
		rawSine = (Mathf.Sin(Time.time * pulseSpeed) / 2) + 0.5f;
	}
}
