/*
 * Serializable settings for one named clip: mixer, pitch, volume and loop multiplier.
 */
using UnityEngine.Audio;
using UnityEngine;

[System.Serializable]
public class SoundEffect
{
    public string soundEffectName;
    public AudioClip soundEffect;
    public AudioMixer mixer;
    public float pitch = 1f;
    public float volume = 1f;
    public float loop = 1f;
}
