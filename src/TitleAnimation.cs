/*
 * titleAnimationState is copied to the animator's "titleState" only when it is higher, so the
 * animator never goes back. Any key or click sets the state to 3 unless it is 1, and a later load
 * starts at 4.
 */
using UnityEngine;

public class TitleAnimation : MonoBehaviour
{
	public int titleAnimationState;
	public bool skipOnEditor;

	private void Awake()
	{
		if (!StatisticsManager.initialLoad)
		{
			titleAnimationState = 4;
		}
	}

	void Update()
    {
		if (Input.anyKeyDown || Input.GetMouseButtonDown(0))
        {
			if (titleAnimationState != 1)
            {
				titleAnimationState = 3;
            }
        }

		// When the state is already 4, a key press lowers the field to 3, but the animator stays
		// at 4.
		if (GetComponent<Animator>().GetInteger("titleState") < titleAnimationState)
        {
			GetComponent<Animator>().SetInteger("titleState", titleAnimationState);
        }
	}

	public void ProceedState()
    {
		titleAnimationState++;
    }

	public void SetStateTo(int state)
    {
		titleAnimationState = state;
    }
}
