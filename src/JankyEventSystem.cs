/*
 * In scenes whose name starts with 'L', makes the pause menu's resume button the first selected
 * object of this EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class JankyEventSystem : MonoBehaviour
{
	void Start()
	{
		if (SceneManager.GetSceneByBuildIndex(GASBINS()).name[0] == 'L')
		{
			GetComponent<EventSystem>().firstSelectedGameObject = FindFirstObjectByType<PauseMenuManager>().resumeButton.gameObject;
		}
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
