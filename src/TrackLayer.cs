/*
 * Serializable description of one music layer: its clip, the kind of trigger that enables it, and
 * the scenes and trigger name it uses.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrackLayer
{
    public string layerName;
    public AudioClip layerTrack;

    public EnableTrigger enableTrigger;

    public List<string> layerScenes;
    public string triggerName;

    public enum EnableTrigger
    {
        Scene, Magnetism, Goal, Button, Toggle, Movement, ConstantForce, EndOfLevel, ElectromagneticPulse, Collectible
    };
}
