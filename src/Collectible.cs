/*
 * A pickup that bobs up and down until a Player-tagged collider touches it, then plays its
 * collected animation and marks this level as collected in a per-chapter string of '0' and '1'
 * flags kept in StatisticsManager.PlayerPrefs. The chapter and level are read from fixed positions
 * in the scene name: the chapter is the character at index 6, and the level starts at index 8.
 * Start calls HandleTemporary before HandleVisibility, so a reverted flag is reverted before the
 * sprite is chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Collectible : MonoBehaviour
{
	[Header("Animation")]

	public float speed;
	public float distance;
    public float moveUp;
    public float colorSub;
    public float destroyTime;

    public GameObject[] particleSystems;
	public Sprite notCollectedSprite;
	public Sprite collectedSprite;

	private string sceneName;
	private UsefulMethods usefulMethods;

	private float startX;
	private float startY;

	[Header("Audio")]

	public GameObject collectedSound;
    public bool playTheTrack;

    private bool collected = false;
	private float collectedTime;

	// Start is called before the first frame update
	void Start()
	{
		startX = transform.position.x;
		startY = transform.position.y;

		// The animator stays disabled until Collect turns it back on.
		GetComponent<Animator>().SetBool("collected", false);

		GetComponent<Animator>().enabled = false;

		usefulMethods = new UsefulMethods();

		// GASBINS returns the build index of the first loaded scene not named "Statistics Manager
		// Scene", or 0 if there is none.
		sceneName = SceneManager.GetSceneByBuildIndex(usefulMethods.GASBINS()).name;

        HandleTemporary();
        HandleVisibility();
	}

	// Update is called once per frame
	void Update()
	{
		if (!collected)
		{
			Move();
		}

		// Saving happens every frame, so the temporaryCollect and sceneLastCollectible values
		// written in Collect reach storage.
		StatisticsManager.PlayerPrefs.Save(); // Just to save the temporary collect thing
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Player"))
		{
			Collect();
			StatisticsManager.PlayerPrefs.Save(); // Save the collectibles
		}
	}

	private void Move()
	{
		// The offset is sin(Time.time / speed) * distance / 2, so the total swing is distance. For
		// example, speed 2 and distance 1 give ±0.5 with a period of 4π seconds.
		transform.position = new Vector2(startX, startY + (Mathf.Sin(Time.time * (1 / speed))) * (distance / 2));
	}

	private void StopParticles()
	{
		foreach (GameObject p in particleSystems)
		{
			p.GetComponent<ParticleSystem>().Stop();
		}
	}

	private void Collect()
	{
		collected = true;
		// Removing the collider keeps the trigger from firing a second time.
		Destroy(GetComponent<BoxCollider2D>());
		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().SetBool("collected", true);

		FindFirstObjectByType<CameraFollow>().CollectibleEffect();

		StatisticsManager.PlayerPrefs.SetString("sceneLastCollectible", sceneName);

		if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 1)
		{
			collectedSound.GetComponent<AudioSource>().Play();
		}

		// Recording is skipped only when the text from index 7 onward is exactly "0".
		if (sceneName.Substring(7) != "0")
		{
			string nameChapterNum = sceneName.Substring(6, 1);
			string nameLevelNum;

			// A 9-character name has a one-digit level at index 8; any other length takes two
			// digits. A 9-character name with '2' at index 6 and '3' at index 8 updates
			// "ch2collectibles" at index 2.
			if (sceneName.Length == 9)
			{
				nameLevelNum = sceneName.Substring(8, 1);
			}
			else
			{
				nameLevelNum = sceneName.Substring(8, 2);
			}

			string playerPrefName = $"ch{nameChapterNum}collectibles";
			string playerPrefValue = StatisticsManager.PlayerPrefs.GetString(playerPrefName, "");

            // temporaryCollect becomes 1 only when this pickup turned a flag into '1' that was not
            // '1' before. HandleTemporary uses it to undo that change when the same scene starts
            // again.
            string newPlayerPrefValue = ReplaceCharAtIndex(playerPrefValue, int.Parse(nameLevelNum) - 1, "1");

            if (playerPrefValue != newPlayerPrefValue)
            {
                StatisticsManager.PlayerPrefs.SetInt("temporaryCollect", 1);
            }
            else
            {
                StatisticsManager.PlayerPrefs.SetInt("temporaryCollect", 0);
            }

            StatisticsManager.PlayerPrefs.SetString(playerPrefName, ReplaceCharAtIndex(playerPrefValue, int.Parse(nameLevelNum) - 1, "1"));

            print($"Set PlayerPref \"{playerPrefName}\" to {StatisticsManager.PlayerPrefs.GetString(playerPrefName, "")}");
		}
	}

    private void Uncollect()
    {
        if (sceneName.Substring(7) != "0")
        {

            string nameChapterNum = sceneName.Substring(6, 1);
            string nameLevelNum;
            
            if (sceneName.Length == 9)
            {
                nameLevelNum = sceneName.Substring(8, 1);
            }
            else
            {
                nameLevelNum = sceneName.Substring(8, 2);
            }

            string playerPrefName = $"ch{nameChapterNum}collectibles";
            string playerPrefValue = StatisticsManager.PlayerPrefs.GetString(playerPrefName, "");

            StatisticsManager.PlayerPrefs.SetString(playerPrefName, ReplaceCharAtIndex(playerPrefValue, int.Parse(nameLevelNum) - 1, "0"));

            print($"Set PlayerPref \"{playerPrefName}\" to {StatisticsManager.PlayerPrefs.GetString(playerPrefName, "")}");
        }
    }

    private void DestroyCollectible()
	{
	}

	private string ReplaceCharAtIndex(string oldString, int index, string toReplace)
	{
		// For example, "0000" with index 2 and "1" gives "0010". An index at or past the string's
		// length makes Remove throw.
		return oldString.Remove(index, 1).Insert(index, toReplace);
	}

	public void HandleVisibility()
    {
        string sceneName = SceneManager.GetSceneByBuildIndex(usefulMethods.GASBINS()).name;
        string nameChapterNum = sceneName.Substring(6, 1);
        string nameLevelNum;

        if (sceneName.Length == 9)
        {
            nameLevelNum = sceneName.Substring(8, 1);
        }
        else
        {
            nameLevelNum = sceneName.Substring(8, 2);
        }

        string playerPrefValue = StatisticsManager.PlayerPrefs.GetString($"ch{nameChapterNum}collectibles", "");

        // Level 12 reads index 11, so the stored string needs at least as many characters as the
        // level number.
        string collectIndex = playerPrefValue[int.Parse(nameLevelNum) - 1].ToString();

        if (collectIndex == "1")
        {
            transform.Find("Collectible").GetComponent<SpriteRenderer>().sprite = collectedSprite;

            foreach (GameObject p in particleSystems)
            {
                p.GetComponent<ParticleSystem>().Stop();
            }
        }
        else
        {
            transform.Find("Collectible").GetComponent<SpriteRenderer>().sprite = notCollectedSprite;
        }
    }

	private void HandleTemporary()
    {
		// A flag set in this scene and marked temporary is cleared back to '0'.
		if (sceneName == StatisticsManager.PlayerPrefs.GetString("sceneLastCollectible", ""))
        {
			if (StatisticsManager.PlayerPrefs.GetInt("temporaryCollect", 0) == 1)
			{
				Uncollect();
			}
        }
    }
}
