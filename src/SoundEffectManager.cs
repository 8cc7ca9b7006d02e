/*
 * Plays sound effects by spawning a copy of soundEffectBase under this object and setting up its
 * AudioSource from the soundEffects entry at the enum's index. The copy is destroyed after the
 * clip length times loop. Start publishes the instance through the static current field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{
    public List<SoundEffect> soundEffects = new();
    public GameObject soundEffectBase;
    public static SoundEffectManager current;

    /// <summary>
    /// Enum values index soundEffects directly, so the list order must match these numbers.
    /// </summary>
    public enum SoundEffects
    {
        playerLand = 0,
        playerBump = 1,
        drone = 2,
        playerLandMetal = 3,
        playerBumpMetal = 4
    }

    // Start is called before the first frame update
    void Start()
    {
        current = this;
    }

    public void PlaySound(SoundEffects soundEffect)
    {
        // Nothing plays unless settingAudioOn is stored as nonzero; a missing key counts as off.
        if (StatisticsManager.PlayerPrefs.GetInt("settingAudioOn", 0) == 0) return; 
        GameObject soundEffectObject = Instantiate(soundEffectBase, transform);
        SoundEffect se = soundEffects[(int) soundEffect];
        soundEffectObject.name = se.soundEffectName;
        soundEffectObject.GetComponent<AudioSource>().clip = se.soundEffect;
        soundEffectObject.GetComponent<AudioSource>().pitch = se.pitch;
        // A loop value above 1 makes the source loop, and the destroy delay of length times loop
        // ends it: a 2-second clip with loop 3 plays for 6 seconds.
        soundEffectObject.GetComponent<AudioSource>().loop = (se.loop > 1f);

        try
        {
            // Routes to a mixer group under Master named after the effect. If none matches,
            // indexing the empty result throws, and the catch falls back to Master.
            soundEffectObject.GetComponent<AudioSource>().outputAudioMixerGroup = se.mixer.FindMatchingGroups("Master/" + se.soundEffectName)[0];
        }
        catch
        {
            soundEffectObject.GetComponent<AudioSource>().outputAudioMixerGroup = se.mixer.FindMatchingGroups("Master")[0];
        }

        soundEffectObject.GetComponent<AudioSource>().Play();


        StartCoroutine(DestroyEffect(soundEffectObject, se.soundEffect.length * se.loop));
    }

    IEnumerator DestroyEffect(GameObject effect, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(effect);
    }
}
