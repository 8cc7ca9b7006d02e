using System.Collections.Generic;
using UnityEngine;

public class NodeFollower : MonoBehaviour
{
	public TitleAnimation titleAnimation;
	public GameObject nodeHolder;

	public List<Node> nodes;

	public Node currentNode;
	public Node lastNode;

	public float tolerance;

	public bool active = true;

    private void Awake()
    {
        // The list must hold at least one node, or indexing throws here.
        currentNode = nodes[0];
		lastNode = nodes[0];

        // When this is not the first load, the camera jumps to the last node's position and zoom
        // and the path is skipped entirely.
        if (!StatisticsManager.initialLoad)
        {
			transform.position = nodes[^1].transform.position;
			Camera.main.orthographicSize = nodes[^1].zoomAt;

			Destroy(this);
		}
    }

    void Update()
	{
		if (active)
		{
			SelectNode();
			// Reaching the last node clears active, and the camera stays there.
			if (active)
			{
				MoveTowardsNode();
			}
		}
	}

	public void SelectNode()
	{
		if (Vector3.Distance(transform.position, currentNode.transform.position) < tolerance)
		{
			lastNode = currentNode;

            // Reaching the last node stops movement; the modulo below wraps currentNode back to
            // the first node, which Update no longer moves toward.
            if (nodes.IndexOf(currentNode) == nodes.Count - 1)
            {
                active = false;
            }

            currentNode = nodes[(nodes.IndexOf(currentNode) + 1) % nodes.Count];

			titleAnimation.titleAnimationState = lastNode.titleStateAt;
		}
	}

	public void MoveTowardsNode()
	{
		transform.position = Vector3.MoveTowards(transform.position, currentNode.transform.position, currentNode.speedTo * Time.deltaTime);
		// Zoom eases with the fraction of the segment covered. For example, 2 of 8 units gives
		// 0.25 before smoothing. If two consecutive nodes share a position, this divides by zero.
		Camera.main.orthographicSize = Mathf.SmoothStep(lastNode.zoomAt, currentNode.zoomAt, Vector3.Distance(transform.position, lastNode.transform.position) / Vector3.Distance(lastNode.transform.position, currentNode.transform.position));
	}
}
