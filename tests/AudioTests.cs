/*
 * Music and sound-effect tests on the example level. A track is found as the AudioSources, one per
 * layer, on objects named after the track's clone. Levels change through FadeControl plus 1.2
 * seconds of play. Track builds a custom track that the MusicManager can pick for one named scene.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    static AudioSource[] Layers(string track = "Chapter 1 Track(Clone)") =>
        Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Where(s => s.gameObject.name == track).ToArray();

    /// <summary>
    /// A negative index means the next level in build order; any other value is the build index to
    /// load. The 1.2 seconds cover the fade and the load.
    /// </summary>
    static void NextLevel(int buildIndex = -1)
    {
        if (buildIndex < 0) Object.FindFirstObjectByType<FadeControl>().SetExitToNext();
        else Object.FindFirstObjectByType<FadeControl>().SetExitToSpecified(buildIndex);
        Object.FindFirstObjectByType<FadeControl>().FadeOut();
        Engine.Seconds(1.2f);
    }

    static GameObject Track(string name, string scene, params TrackLayer[] layers)
    {
        GameObject track = Scenes.Make(name);
        track.AddComponent<TrackManager>().musicTrack = new MusicTrack
        {
            trackName = name,
            trackScenes = new List<string> { scene },
            defaultMixer = Scenes.Mixer,
            trackLayers = layers.ToList()
        };
        // Whatever Engine.Prefab returns for the built object is what the tests add to the
        // MusicManager's musicTrackObjects.
        return Engine.Prefab(track);
    }

    [Fact]
    public void TheScenePicksItsTrackWhoseLayersPlayAsTheirTriggersSay()
    {
        StartExample();
        AudioSource[] layers = Layers();
        Assert.All(layers, s => Assert.True(s.isPlaying && s.loop));
        Assert.All(layers, s => Assert.Equal("Master", s.outputAudioMixerGroup.name));
        Assert.Equal(1f, layers[0].volume);
        Assert.Equal(0f, layers[1].volume);

        // Holding D for three frames meets the second layer's trigger and brings it to full
        // volume.
        Engine.Hold(KeyCode.D);
        Engine.Frame(3);
        Assert.Equal(1f, layers[1].volume);
        Engine.Hold();

        NextLevel();
        layers = Layers();
        Assert.True(layers[0].isPlaying);
        // Returning to build index 0 finds the very same first AudioSource, so the track was not
        // rebuilt.
        NextLevel(0);
        Assert.Same(layers[0], Layers()[0]);

        Find<MusicManager>("Statistics Manager").musicTrackObjects.Add(Track("Finale", "Chapter 1", new TrackLayer { layerTrack = Scenes.Clip("Finale"), enableTrigger = TrackLayer.EnableTrigger.EndOfLevel }));
        // Build index 2 destroys the chapter 1 track and stops its layer, and the Finale track
        // added above plays instead.
        NextLevel(2);
        Assert.Null(GameObject.Find("Chapter 1 Track(Clone)"));
        Assert.False(layers[0].isPlaying);
        Assert.True(GameObject.Find("Finale(Clone)").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ALayerIsHeardOnlyWhileItsTriggerHoldsAndMusicIsOn()
    {
        StartExample();
        Find<MusicManager>("Statistics Manager").musicTrackObjects.Add(Track("Level Two", "Level 1.2",
            new TrackLayer { layerTrack = Scenes.Clip("Goal"), enableTrigger = TrackLayer.EnableTrigger.Goal, triggerName = "Goal 1" },
            new TrackLayer { layerTrack = Scenes.Clip("Pulse"), enableTrigger = TrackLayer.EnableTrigger.ElectromagneticPulse }));
        NextLevel();
        AudioSource[] layers = Layers("Level Two(Clone)");
        Assert.Equal(2, layers.Length);
        Assert.All(layers, s => Assert.Equal(0f, s.volume));

        // Player 1 at x 10 meets the Goal 1 trigger, so the goal layer goes to full volume while
        // the pulse layer stays silent. Turning music off in PlayerPrefs mutes the goal layer by
        // the next frame.
        Player(1).transform.position = new Vector2(10, 0.45f);
        Engine.Frame(3);
        Assert.Equal(1f, layers[0].volume);
        Assert.Equal(0f, layers[1].volume);
        StatisticsManager.PlayerPrefs.SetInt("settingMusic", 0);
        Engine.Frame();
        Assert.Equal(0f, layers[0].volume);
    }

    [Fact]
    public void SoundEffectsGoToTheirGroupOrMasterLastTheirLengthAndStayQuietWithAudioOff()
    {
        StartExample();
        SoundEffectManager sounds = SoundEffectManager.current;
        // With a loop count of 3 on the third entry, the drone plays looping. It outlasts the
        // bump, which is gone after 1.5 seconds, and is itself gone after 3.5. Each sound reaches
        // its own mixer group if it has one, or Master.
        sounds.soundEffects[2].loop = 3;
        sounds.PlaySound(SoundEffectManager.SoundEffects.drone);
        sounds.PlaySound(SoundEffectManager.SoundEffects.playerBump);
        AudioSource drone = GameObject.Find("drone").GetComponent<AudioSource>();
        Assert.Equal("Master", drone.outputAudioMixerGroup.name);
        Assert.True(drone.loop);
        Assert.Equal("Master/playerBump", GameObject.Find("playerBump").GetComponent<AudioSource>().outputAudioMixerGroup.name);
        Engine.Seconds(1.5f);
        Assert.Null(GameObject.Find("playerBump"));
        Assert.NotNull(GameObject.Find("drone"));
        Engine.Seconds(2f);
        Assert.Null(GameObject.Find("drone"));

        // With audio off, no object is made for the sound at all.
        StatisticsManager.PlayerPrefs.SetInt("settingAudioOn", 0);
        sounds.PlaySound(SoundEffectManager.SoundEffects.playerLand);
        Assert.Null(GameObject.Find("playerLand"));
    }
}
