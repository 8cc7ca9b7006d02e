/*
 * Holds three Inspector values per point: a title state, a zoom and a speed.
 */
using UnityEngine;

public class NodeForCamera : MonoBehaviour
{
    public int titleStateAt;
    public float zoomAt;
    public float speedTo;
}
