/*
 * Tracks the first loaded scene that is not the statistics scene, and when it changes, looks up a
 * music track object whose MusicTrack lists that scene's name. It spawns a copy only if the
 * trackName differs from the one playing, so music carries on across scenes that share a track. A
 * scene that no track lists leaves the current track playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public static Scene GetActiveSceneNotStatistics()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name != "Statistics Manager Scene")
            {
                return SceneManager.GetSceneAt(i);
            }
        }

        // If every loaded scene is the statistics scene, the fallback is the scene with build
        // index 0.
        return SceneManager.GetSceneByBuildIndex(0);
    }

    public List<GameObject> musicTrackObjects;

    private Scene currentScene;
    private TrackManager currentTrack;

    private void Start()
    {
        currentScene = GetActiveSceneNotStatistics();
        UpdateTrack();
    }

    private void Update()
    {
        // The scene is looked up each frame, but the track changes only when the scene differs.
        if (currentScene != GetActiveSceneNotStatistics())
        {
            currentScene = GetActiveSceneNotStatistics();
            UpdateTrack();
        }
    }

    private void UpdateTrack()
    {
        GameObject trackObject = null;

        // The break leaves only the inner loop, so when several tracks list the scene, the last
        // one in musicTrackObjects wins.
        foreach (GameObject track in musicTrackObjects)
        {
            foreach (string sceneName in track.GetComponent<TrackManager>().musicTrack.trackScenes)
            {
                if (sceneName == currentScene.name)
                {
                    trackObject = track;
                    break;
                }
            }
        }

        if (trackObject != null)
        {
            // Tracks are compared by trackName, not by object, because currentTrack is a spawned
            // copy.
            if (currentTrack == null || trackObject.GetComponent<TrackManager>().musicTrack.trackName != currentTrack.musicTrack.trackName)
            {
                PlayTrack(trackObject);
            }
        }
    }

    private void PlayTrack(GameObject trackObject)
    {
        MusicTrack musicTrack = trackObject.GetComponent<TrackManager>().musicTrack;

        if (currentTrack != null)
        {
            currentTrack.Stop();
        }

        // currentTrack refers to the new copy, not to the listed object.
        currentTrack = Instantiate(trackObject).GetComponent<TrackManager>();
    }
}
