/*
 * On each left click, casts a ray through the cursor's world point. Hitting a Player-tagged
 * collider kills that player. Hitting nothing spawns a random prefab from spawnables at the
 * cursor, parented here, with respawning disabled so its Respawn destroys it.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public GameObject[] spawnables;
    public GameObject demoButton;
    public GameObject[] fragments;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit;
            // A 2D ray along forward from the cursor point detects colliders that overlap that
            // point.
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
            if (hit)
            {
                if (hit.collider.CompareTag("Player"))
                {
                    hit.collider.gameObject.GetComponent<PlayerMovement>().Die();
                    return;
                }
            }

            else
            {
                // The integer Random.Range excludes its upper bound, so every index is valid. An
                // empty spawnables array makes the next line throw.
                int player = Random.Range(0, spawnables.Length);
                GameObject spawned = Instantiate(spawnables[player], (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Quaternion.identity, transform);
                spawned.GetComponent<PlayerMovement>().enableRespawn = false;
                spawned.SetActive(true);
            }
        }
    }
}
