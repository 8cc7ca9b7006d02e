/*
 * Mixes layered music by volume alone: the layers play from Start on and are never paused, and
 * Update sets each one to 1 or 0 every frame instead. Layer i of musicTrack.trackLayers owns
 * layerSources[i], the order Start builds them in, which Update relies on. The triggers look up
 * scene objects afresh each frame, by type or by name. Stop halts every source and destroys the
 * whole GameObject, not just this component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one MusicTrack: a looping AudioSource per layer, all started together on the default
/// mixer's "Master" group. Each frame a layer is heard only while settingMusic is 1 and its trigger
/// holds.
/// </summary>
public class TrackManager : MonoBehaviour
{
    public MusicTrack musicTrack;

    private List<AudioSource> layerSources = new List<AudioSource>();

    void Start()
    {
        foreach (TrackLayer layer in musicTrack.trackLayers)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = layer.layerTrack;
            source.loop = true;
            source.outputAudioMixerGroup = musicTrack.defaultMixer.FindMatchingGroups("Master")[0];
            layerSources.Add(source);
        }

        // Played in a second loop once every source exists, so all layers start together and,
        // never being stopped, stay in step.
        foreach (AudioSource source in layerSources)
        {
            source.Play();
        }
    }

    void Update()
    {
        for (int i = 0; i < layerSources.Count; i++)
        {
            // A missing "settingMusic" reads 0, so every layer stays muted until that setting is
            // saved as 1.
            bool heard = StatisticsManager.PlayerPrefs.GetInt("settingMusic", 0) == 1 && TriggerHolds(musicTrack.trackLayers[i]);
            layerSources[i].volume = heard ? 1f : 0f;
        }
    }

    /// <summary>
    /// ElectromagneticPulse is signalled by nothing, so such a layer stays silent.
    /// </summary>
    bool TriggerHolds(TrackLayer layer)
    {
        // Found by object name on every call. A null name skips the search, and the name-based
        // triggers then give false.
        GameObject triggerObject = layer.triggerName == null ? null : GameObject.Find(layer.triggerName);

        switch (layer.enableTrigger)
        {
            case TrackLayer.EnableTrigger.Scene:
                // With the example's Base layer, this is true while
                // MusicManager.GetActiveSceneNotStatistics names "Level 1.1" or "Level 1.2", and
                // false in "Chapter 1".
                return layer.layerScenes.Contains(MusicManager.GetActiveSceneNotStatistics().name);
            case TrackLayer.EnableTrigger.Magnetism:
                return FindFirstObjectByType<CameraFollow>() != null && FindFirstObjectByType<CameraFollow>().playTheTrack;
            case TrackLayer.EnableTrigger.Collectible:
                return FindFirstObjectByType<Collectible>() != null && FindFirstObjectByType<Collectible>().playTheTrack;
            case TrackLayer.EnableTrigger.EndOfLevel:
                return FindFirstObjectByType<LevelEnd>() != null && FindFirstObjectByType<LevelEnd>().ending;
            case TrackLayer.EnableTrigger.Goal:
                return triggerObject != null && triggerObject.GetComponent<Goal>().isActivated;
            case TrackLayer.EnableTrigger.Button:
                return triggerObject != null && triggerObject.GetComponent<ButtonBehavior>().IsPressed();
            case TrackLayer.EnableTrigger.Toggle:
                return triggerObject != null && triggerObject.GetComponent<ToggleBehavior>().IsPressed();
            case TrackLayer.EnableTrigger.ConstantForce:
                return triggerObject != null && triggerObject.GetComponent<ExternalMagnet>().active;
            case TrackLayer.EnableTrigger.Movement:
                foreach (PlayerMovement player in FindObjectsByType<PlayerMovement>(FindObjectsSortMode.None))
                {
                    // One player with a nonzero virtualAxisX is enough; with no players found, the
                    // layer is silent.
                    if (player.virtualAxisX != 0)
                    {
                        return true;
                    }
                }
                return false;
            default:
                return false;
        }
    }

    public void Stop()
    {
        foreach (AudioSource source in layerSources)
        {
            source.Stop();
        }

        Destroy(gameObject);
    }
}
