/*
 * When a left click's ray from the mouse point hits a Player-tagged collider, hides that object's
 * sprite, shadow and box collider and spawns the fragments prefab in its place under the same
 * parent. If goToDemoSim is set, it then waits waitTime seconds, records the scene it came from,
 * and fades out toward the demolition scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;

public class DemolitionSimButton : MonoBehaviour
{
    public GameObject fragments;
    public bool goToDemoSim = true;
    public float waitTime = 2f;

	public void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);

			if (raycastHit2D)
			{
				if (raycastHit2D.collider.CompareTag("Player"))
				{
                    GameObject hitGameObject = raycastHit2D.collider.gameObject;
                    hitGameObject.GetComponent<SpriteRenderer>().color = Color.clear;

                    hitGameObject.GetComponent<SpriteRenderer>().enabled = false;

                    ShadowCaster2D shadowCaster2D;
                    if (hitGameObject.TryGetComponent<ShadowCaster2D>(out shadowCaster2D))
                    {
                        shadowCaster2D.enabled = false;
                    }

                    BoxCollider2D boxCollider;
                    if (hitGameObject.TryGetComponent<BoxCollider2D>(out boxCollider))
                    {
                        boxCollider.enabled = false;
                    }

                    GameObject spawnedFragments = Instantiate(fragments, hitGameObject.transform.position, Quaternion.identity, hitGameObject.transform.parent);
					// The fragments copy this component's scale, not the scale of the object that
					// was hit.
					spawnedFragments.transform.localScale = transform.localScale;

					if (goToDemoSim)
					{
						StartCoroutine(WaitAndFade());
					}
				}
			}
		}
	}

    /// <summary>
    /// WaitForSeconds counts scaled time, so the wait does not advance while Time.timeScale is 0.
    /// </summary>
    IEnumerator WaitAndFade()
    {
		yield return new WaitForSeconds(waitTime);

		GameObject.Find("Fade").GetComponent<FadeControl>().SetExitToDemolition();
        // The return scene is stored before FadeOut starts.
        StatisticsManager.PlayerPrefs.SetInt("sceneCameFrom", GetActiveSceneBuildIndexNotStatistics());

        GameObject.Find("Fade").GetComponent<FadeControl>().FadeOut();
	}

    /// <summary>
    /// Returns the build index of the first loaded scene not named "Statistics Manager Scene", or 0
    /// if every loaded scene has that name.
    /// </summary>
    private int GetActiveSceneBuildIndexNotStatistics()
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
