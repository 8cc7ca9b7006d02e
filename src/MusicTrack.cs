/*
 * Serializable data for one piece of music: its name, the scene names it plays in, its layers and
 * the mixer it uses by default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class MusicTrack
{
    public string trackName;
    public List<string> trackScenes;
    public List<TrackLayer> trackLayers;
    public AudioMixer defaultMixer;
}
