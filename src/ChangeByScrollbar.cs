/*
 * Each frame places this object between begin and end, in proportion to the scrollbar value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeByScrollbar : MonoBehaviour
{
    public Scrollbar scrollbar;
    public Vector2 begin;
    public Vector2 end;

    void Update()
    {
        transform.position = Vector2.Lerp(begin, end, scrollbar.value);
    }
}
