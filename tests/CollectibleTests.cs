/*
 * Collectible tests on the example level. ch1collectibles holds one 0 or 1 flag per level, the
 * first for Level 1.1, and the sprite's name shows whether it is collected.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class CollectibleTests : GameTest
{
    static string Flags() => StatisticsManager.PlayerPrefs.GetString("ch1collectibles");

    static Sprite Shown() => GameObject.Find("Collectible").GetComponent<SpriteRenderer>().sprite;

    void WalkOntoTheCollectible()
    {
        Engine.Hold(KeyCode.D);
        // Holds D for at most 120 frames until the first flag is set.
        Assert.True(FramesUntil(() => Flags() == "1000000000", 120));
        Engine.Hold();
    }

    [Fact]
    public void TouchingTheCollectibleSetsItsLevelsFlagAndPlaysTheEffects()
    {
        StartExample();
        Collectible collectible = Object.FindFirstObjectByType<Collectible>();
        Assert.Equal("Not Collected", Shown().name);

        WalkOntoTheCollectible();
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("temporaryCollect"));
        Assert.Equal("Level 1.1", StatisticsManager.PlayerPrefs.GetString("sceneLastCollectible"));
        Assert.True(collectible.collectedSound.GetComponent<AudioSource>().isPlaying);
        Assert.True(collectible.GetComponent<Animator>().enabled);
        Assert.True(collectible.GetComponent<Animator>().GetBool("collected"));
        Assert.True(Camera.main.GetComponent<Animator>().GetBool("collectible"));
        Engine.Frame();
        // The collider goes a frame after the pickup, not at once.
        Assert.Null(collectible.GetComponent<BoxCollider2D>());
    }

    [Fact]
    public void ARestartUndoesATemporaryCollectButFinishingTheLevelKeepsIt()
    {
        StartExample();
        WalkOntoTheCollectible();
        // Restarting with R undoes a collect still marked temporary, both in the flags and on the
        // sprite.
        Engine.Hold(KeyCode.R);
        Engine.Frame();
        Engine.Hold();
        Engine.Seconds(1.2f);
        Assert.Equal("0000000000", Flags());
        Assert.Equal("Not Collected", Shown().name);

        WalkOntoTheCollectible();
        Player(1).transform.position = new Vector2(10, 0.45f);
        Player(2).transform.position = new Vector2(8, 0.45f);
        // Finishing the level loads Level 1.2 and makes the collect permanent, so going back with
        // B shows it collected.
        Engine.Seconds(3.5f);
        Assert.Equal("Statistics Manager Scene, Level 1.2", LoadedScenes());
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("temporaryCollect"));

        Engine.Hold(KeyCode.B);
        Engine.Frame();
        Engine.Hold();
        Engine.Seconds(1.2f);
        Assert.Equal("Statistics Manager Scene, Level 1.1", LoadedScenes());
        Assert.Equal("1000000000", Flags());
        Assert.Equal("Collected", Shown().name);
    }
}
