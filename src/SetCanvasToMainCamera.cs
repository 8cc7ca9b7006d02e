/*
 * Each frame binds this object's Canvas to the current main camera in screen-space-camera mode and
 * sets its sorting layer.
 */
using UnityEngine;

public class SetCanvasToMainCamera : MonoBehaviour
{
    public string sortingLayer = "UI";

    // Update is called once per frame
    void Update()
    {
        GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        GetComponent<Canvas>().worldCamera = Camera.main;
        GetComponent<Canvas>().sortingLayerName = sortingLayer;
    }
}
