/*
 * Switches player sprites between showing only inside a sprite mask and always showing, and moves
 * this object between two cached parents. Start needs at least three ancestors: the parent is the
 * local parent, the grandparent is the player, and the great-grandparent is the world parent.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class MakePlayersVisibleInsideMask : MonoBehaviour
{
	private Transform worldParent;
	private Transform localParent;
	private Transform player;

	public void MakePlayersVisibleInsideMaskForRealNow()
	{
		PlayerMovement[] activePlayerThings = FindObjectsByType<PlayerMovement>(FindObjectsSortMode.None);

		foreach (PlayerMovement p in activePlayerThings)
		{
			p.gameObject.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
			// Here the shadow caster is destroyed, while the single-player methods below only
			// disable or enable it.
			Destroy(p.GetComponent<ShadowCaster2D>());

			// Only the children of each player's first child are changed, and each of them must
			// have a SpriteRenderer.
			for (int i = 0; i < p.transform.GetChild(0).childCount; i++)
			{
				p.transform.GetChild(0).GetChild(i).GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
			}
		}
	}

    public void SetCameraAnimation()
    {
		Camera.main.GetComponent<Animator>().SetBool("endoflevel", true);
    }

    public void MakePlayerVisibleInsideMask()
	{
		// Both calls end on the same GameObject, so this is the player's own SpriteRenderer.
		player.GetComponent<PlayerMovement>().GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		player.GetComponent<ShadowCaster2D>().enabled = false;
	}

	public void MakePlayerVisibleAlways()
	{
		player.GetComponent<PlayerMovement>().GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
		player.GetComponent<ShadowCaster2D>().enabled = true;
	}

	void Start()
	{
		localParent = transform.parent;
		worldParent = transform.parent.parent.parent;
		player = transform.parent.parent;
	}

	public void ReparentToLocalParent()
	{
		// The world position is saved and restored so the object does not jump when its parent
		// changes.
		Vector3 placeholderPosition = transform.position;
		transform.parent = localParent;
		transform.position = placeholderPosition;
	}

	public void ReparentToWorldParent()
	{
		Vector3 placeholderPosition = transform.position;
		transform.parent = worldParent;
		transform.position = placeholderPosition;
	}
}
