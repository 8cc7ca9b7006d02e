/*
 * Moves along direction at speed units per second, then wraps each local coordinate with % width.
 * Because C# remainders keep their sign, values stay between -width and width.
 */
using UnityEngine;

public class Rain : MonoBehaviour
{
    public Vector2 direction;
    public float speed;
    public float width;
    // Update is called once per frame
    void Update()
    {
        transform.Translate(direction * speed * Time.deltaTime);
        transform.localPosition = new Vector2(transform.localPosition.x % width, transform.localPosition.y % width);
    }
}
