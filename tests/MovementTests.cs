/*
 * Checks how the player moves in the air and on metal. The tests cover jumping and its landing
 * effects, coyote time, a buffered jump, a shorter hop when jump is released early, ceiling bumps
 * and the magnet toggle. Block adds a solid box on a chosen layer to a level built through
 * StartLevelWith. HighestY runs frames while tracking the top of a jump, so a test can compare
 * jump heights.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    static void Block(string name, Vector2 center, Vector2 size, int layer) => Scenes.Box(Scenes.Make(name, null, center), size, false, layer);

    /// <summary>
    /// Starts from the current height and keeps the highest y seen over the given number of frames,
    /// checked one frame at a time.
    /// </summary>
    static float HighestY(PlayerMovement player, int frames)
    {
        float highest = player.transform.position.y;
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            highest = Mathf.Max(highest, player.transform.position.y);
        }
        return highest;
    }

    [Fact]
    public void SpaceJumpsAndTheLandingPlaysItsSoundAndGroundParticles()
    {
        StartExample();
        PlayerMovement player = Player(1);

        Engine.Hold(KeyCode.Space);
        Engine.Frame(20);
        Engine.Hold();
        Assert.True(player.transform.position.y > 1.5f);

        // The landing sound's object appears at touchdown, which is awaited for up to 120 frames.
        Assert.True(FramesUntil(() => GameObject.Find("playerLand") != null, 120));
        AudioSource land = GameObject.Find("playerLand").GetComponent<AudioSource>();
        Assert.True(land.isPlaying);
        // The landing sound plays through the "Master/playerLand" mixer group. Five frames later a
        // ground dust effect is playing and the player rests at y about 0.45.
        Assert.Equal("Master/playerLand", land.outputAudioMixerGroup.name);
        Engine.Frame(5);
        Assert.True(GameObject.Find("Ground Dust(Clone)").GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal(0.45f, player.transform.position.y, 2);

        // 3.5 seconds later both effect objects have been removed.
        Engine.Seconds(3.5f);
        Assert.Null(GameObject.Find("playerLand"));
        Assert.Null(GameObject.Find("Ground Dust(Clone)"));
    }

    [Fact]
    public void CoyoteTimeAllowsAJumpJustAfterALedgeButNotLater()
    {
        // The ground collider becomes 13 units wide, with its right edge at local x -7 (offset
        // -13.5 plus half of 13), which gives the walking players a ledge to step off.
        StartLevelWith(() => { BoxCollider2D ground = GameObject.Find("Ground").GetComponent<BoxCollider2D>(); ground.size = new Vector2(13, 1); ground.offset = new Vector2(-13.5f, 0); });
        PlayerMovement first = Player(1), second = Player(2);
        Engine.Hold(KeyCode.D);
        Assert.True(FramesUntil(() => !first.IsPhysicallyGrounded()));
        Engine.Hold(KeyCode.D, KeyCode.Space);
        // Space pressed on the first frame player 1 is off the ledge still gives an upward
        // velocity.
        Engine.Frame(4);
        Assert.True(first.body.linearVelocity.y > 0);

        Engine.Hold(KeyCode.D);
        Assert.True(FramesUntil(() => !second.IsPhysicallyGrounded()));
        // 0.3 seconds after player 2 leaves the ledge, the same press no longer jumps and the
        // player keeps falling.
        Engine.Seconds(0.3f);
        Engine.Hold(KeyCode.D, KeyCode.Space);
        Engine.Frame(4);
        Assert.True(second.body.linearVelocity.y < 0);
    }

    [Fact]
    public void AJumpPressedJustBeforeLandingIsKeptButAnEarlierOneIsNot()
    {
        StartExample();
        PlayerMovement player = Player(1);
        player.transform.position = new Vector2(2, 3);
        // Dropped from y 3, the player gets a tap once it is below 1.2 and before it lands. The
        // jump is kept, and the player rises above 1.5.
        Assert.True(FramesUntil(() => player.transform.position.y < 1.2f));
        Tap(KeyCode.Space);
        Assert.True(HighestY(player, 40) > 1.5f);

        Engine.Seconds(2f);
        player.transform.position = new Vector2(2, 6);
        Engine.Frame(2);
        // From y 6 the tap comes two frames into the fall, so after landing the player stays below
        // 0.5.
        Tap(KeyCode.Space);
        Engine.Seconds(1.5f);
        Assert.True(HighestY(player, 20) < 0.5f);
    }

    [Fact]
    public void ReleasingJumpEarlyGivesALowerHop()
    {
        StartExample();
        PlayerMovement player = Player(1);
        Engine.Hold(KeyCode.Space);
        float held = HighestY(player, 60);
        Engine.Hold();
        Engine.Seconds(1f);

        // Two frames of space against sixty held; the tapped hop must peak more than 0.5 lower.
        Tap(KeyCode.Space, 2);
        float tapped = HighestY(player, 60);
        Assert.True(tapped < held - 0.5f, $"tapped {tapped}, held {held}");
    }

    [Fact]
    public void HittingACeilingPlaysTheBumpAndDirtParticles()
    {
        // The ceiling's bottom edge is at y 2 (centre 2.5, height 1), and a jump from the ground
        // reaches it.
        StartLevelWith(() => Block("Ceiling", new Vector2(2, 2.5f), new Vector2(2, 1), Scenes.GroundLayer));
        Tap(KeyCode.Space, 10);
        Assert.True(FramesUntil(() => GameObject.Find("playerBump") != null, 60));
        Assert.NotNull(GameObject.Find("Ceiling Dirt(Clone)"));
    }

    [Fact]
    public void ETogglesTheMagnetOnMetalAndTheCameraShowsItWhileHeld()
    {
        StartExample();
        PlayerMovement player = Player(1);
        Animator camera = Camera.main.GetComponent<Animator>();
        // At x 14.5 in this level, pressing E magnetizes the player.
        player.transform.position = new Vector2(14.5f, 0.45f);
        Engine.Frame(2);

        Engine.Hold(KeyCode.E);
        Engine.Frame(3);
        Assert.True(player.magnetized);
        Assert.True(camera.GetBool("magnet"));
        Assert.Equal(0f, player.body.gravityScale);
        // While magnetized, the body has no gravity, a mass of 1000000 and no velocity, and the
        // sprite animator shows the magnet state.
        Assert.Equal(1000000f, player.body.mass);
        Assert.Equal(Vector2.zero, player.body.linearVelocity);
        Assert.Equal((int)PlayerMovement.MovementState.magnet, player.transform.GetChild(0).GetComponent<Animator>().GetInteger("state"));

        Engine.Hold();
        Engine.Frame(3);
        // Releasing E turns off the camera's magnet flag. A second tap of E demagnetizes the
        // player, and gravity returns to 2.
        Assert.False(camera.GetBool("magnet"));
        Tap(KeyCode.E, 2);
        Engine.Frame(2);
        Assert.False(player.magnetized);
        Assert.Equal(2f, player.body.gravityScale);
    }

    [Fact]
    public void LeavingMetalDropsTheMagnetAndAMetalCeilingEdgeLiftsIt()
    {
        // The metal ceiling spans x 20 to 22, and its bottom is at y 2.
        StartLevelWith(() => Block("Metal Ceiling", new Vector2(21, 2.5f), new Vector2(2, 1), Scenes.MetalLayer));
        PlayerMovement player = Player(1);
        Engine.Hold();
        player.transform.position = new Vector2(14.5f, 0.45f);
        Tap(KeyCode.E, 2);
        Engine.Frame();
        Assert.True(player.magnetized);
        player.transform.position = new Vector2(12, 0.45f);
        Engine.Frame(2);
        // Moving to x 12 while magnetized drops the magnet within two frames.
        Assert.False(player.magnetized);

        // At x 22.3, just past the ceiling's right end and below it, turning the magnet on lifts
        // the player by more than 0.02 in ten frames.
        player.transform.position = new Vector2(22.3f, 1.5f);
        player.body.linearVelocity = Vector2.zero;
        Tap(KeyCode.E, 2);
        Assert.True(player.magnetized);
        float y = player.transform.position.y;
        Engine.Frame(10);
        Assert.True(player.transform.position.y > y + 0.02f);
    }
}
