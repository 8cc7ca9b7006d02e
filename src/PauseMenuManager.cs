/*
 * Runs the pause menu in scenes whose name starts with 'L'. A new press of pauseAction or Escape
 * toggles paused, and each Update turns that flag into Time.timeScale, cursor visibility, the
 * animator's "state" and which buttons can be pressed. Pause flips the flag, so the fade methods,
 * which call it first, unpause when used from the open menu.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenuManager : MonoBehaviour
{
	public bool paused = false;
	public PauseState state;

	public float stateLastFrame;
	public Button previousLevelButton;
	public Button resumeButton;
	public Button nextButton;

	public InputAction pauseAction;

	private Animator anim;

	public static bool eatInput = false;
	public static int inputsEaten = 0;

	void OnEnable()
	{
		pauseAction.Enable();
	}

	void OnDisable()
	{
		pauseAction.Disable();
	}

	/// <summary>
	/// In the Windows editor, losing focus is ignored; elsewhere it pauses an unpaused 'L' scene.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			return;
		}

		if (!focus)
		{
			if (SceneManager.GetSceneByBuildIndex(GASBINS()).name[0] == 'L' && !paused)
			{
				Pause();
			}
		}
	}

	void Start()
	{
		anim = GetComponent<Animator>();
	}

	void Update()
	{
		// The previous-level button is disabled only for a 9-character name with '1' at index 8. A
		// longer name with '1' at index 8 keeps it enabled.
		if (SceneManager.GetSceneByBuildIndex(GASBINS()).name.Length > 8)
		{
			if (SceneManager.GetSceneByBuildIndex(GASBINS()).name[8] == '1')
			{
				if (SceneManager.GetSceneByBuildIndex(GASBINS()).name.Length == 9)
				{
					previousLevelButton.interactable = false;
				}
				else
				{
					previousLevelButton.interactable = true;
				}
			}
			else
			{
				previousLevelButton.interactable = true;
			}
		}
		else
		{
			previousLevelButton.interactable = true;
		}

		// stateLastFrame holds last frame's pauseAction value, so holding the input toggles once.
		// eatInput and inputsEaten are reset on every toggle, including an unpause.
		if ((pauseAction.ReadValue<float>() == 1f && stateLastFrame != 1f) || Input.GetKeyDown(KeyCode.Escape))
		{
			if (SceneManager.GetSceneByBuildIndex(GASBINS()).name[0] == 'L')
			{
				Pause();
				eatInput = true;
				inputsEaten = 0;
			}
		}

		if (paused)
		{
			// While paused, time stops; when unpaused, the scale comes from FadeControl.timeScale.
			Time.timeScale = 0;
			state = PauseState.Paused;

			previousCursorState = Cursor.visible;
			Cursor.visible = true;
		}
		else
		{
			Time.timeScale = FadeControl.timeScale;
			state = PauseState.Unpaused;
			// The cursor is hidden while playing an 'L' scene and shown elsewhere.
			Cursor.visible = MusicManager.GetActiveSceneNotStatistics().name[0] != 'L';
		}

		anim.SetInteger("state", (int)state);

		stateLastFrame = pauseAction.ReadValue<float>();

		// Skipping ahead is allowed only after 5 or more deaths in the level.
		nextButton.interactable = StatisticsManager.levelDeaths >= 5;
	}

	public void Pause()
	{
		paused = !paused;
	}

	public void Resume()
	{
		paused = false;
	}

	bool previousCursorState = true;

	public enum PauseState
	{
        Idle,
        Paused,
        Unpaused
    }

	public void FadeOutToTitle()
	{
		Pause();
		FindFirstObjectByType<FadeControl>().FadeOutToTitle();
	}

	public void FadeOutToThis()
	{
		Pause();
		FindFirstObjectByType<FadeControl>().SetExitToThis();
		FindFirstObjectByType<FadeControl>().FadeOut();
	}

	public void FadeOutToPrevious()
	{
		Pause();
		FindFirstObjectByType<FadeControl>().SetExitToPrevious();
		FindFirstObjectByType<FadeControl>().FadeOut();
	}

	public void FadeOutToNext()
	{
		Pause();
		// Skipping keeps the timer running from -3600 and records a final time of 3600, so a chapter
		// with a skipped level cannot count as a fast run.
		GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>().timerInProgress = true;
		GameObject.Find("Statistics Manager").GetComponent<StatisticsManager>().startTime = -3600;
		StatisticsManager.PlayerPrefs.SetFloat("finalTime", 3600);
		FindFirstObjectByType<FadeControl>().SetExitToNext();
		FindFirstObjectByType<FadeControl>().FadeOut();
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
