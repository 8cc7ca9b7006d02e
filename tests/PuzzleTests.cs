/*
 * Tests the puzzle pieces (pressure plate, toggle, stake, magnetic stake, external magnet and
 * deleter) by building each into a small level with StartLevelWith. Each test then moves players
 * onto triggers and advances time. Trigger makes an object with a box collider, and WithSound adds
 * a child with an AudioSource and returns that child. Plate and Toggle wire these pieces into
 * ButtonBehavior and ToggleBehavior with half-second timings and an Animator child at index 0.
 * Both are internal, so other test classes can reach them.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    static GameObject Trigger(string name, Vector2 center, Vector2 size)
    {
        GameObject g = Scenes.Make(name, null, center);
        Scenes.Box(g, size, true);
        return g;
    }

    static GameObject WithSound(GameObject g, string name)
    {
        // AddComponent returns the AudioSource, so the child is looked up again by name to return
        // its GameObject. Sound children get different names, so the lookup finds the right one.
        Scenes.Make(name, g.transform).AddComponent<AudioSource>();
        return g.transform.Find(name).gameObject;
    }

    /// <summary>A plate under player 1, and a panel it moves from (0, 5) to (0, 8).</summary>
    internal static void Plate()
    {
        GameObject plate = Trigger("Plate", new Vector2(2, 0.1f), new Vector2(1, 1));
        Scenes.Make("Plate Animations", plate.transform).AddComponent<Animator>();
        var button = plate.AddComponent<ButtonBehavior>();
        button.standardPress = true;
        button.secondsToPress = 0.5f;
        button.secondsToDepress = 0.5f;
        // GetChild(0) depends on the animation child being created before the two sound children.
        button.animatorObject = plate.transform.GetChild(0).gameObject;
        button.pressingSound = WithSound(plate, "Pressing");
        button.pressedSound = WithSound(plate, "Pressed");

        var panel = Scenes.Make("Panel").AddComponent<ShiftingPanel>();
        // The panel reads the plate as its activation source and moves between these two
        // positions. The test expects y 5 while unpressed and y 8 while pressed.
        panel.activationObject = plate;
        panel.unactivated = new Vector2(0, 5);
        panel.activated = new Vector2(0, 8);
    }

    internal static ToggleBehavior Toggle(Vector2 center)
    {
        GameObject g = Trigger("Toggle", center, new Vector2(1, 1));
        Scenes.Make("Toggle Animations", g.transform).AddComponent<Animator>();
        var toggle = g.AddComponent<ToggleBehavior>();
        toggle.secondsToActivate = 0.5f;
        toggle.secondsToDeactivate = 0.5f;
        toggle.animatorObject = g.transform.GetChild(0).gameObject;
        toggle.activeSound = WithSound(g, "Active");
        toggle.inactiveSound = WithSound(g, "Inactive");
        return toggle;
    }

    [Fact]
    public void APlayerOnAPlatePressesItOverSecondsToPressAndThePanelFollows()
    {
        StartLevelWith(Plate);
        ButtonBehavior plate = Find<ButtonBehavior>("Plate");
        Transform panel = GameObject.Find("Panel").transform;
        // Player 1 starts on the plate at x 2, so two frames are enough for the pressing sound to
        // start.
        Engine.Frame(2);
        Assert.True(plate.pressingSound.GetComponent<AudioSource>().isPlaying);

        // At 0.25 s, half of secondsToPress, the plate is still being pressed. At 0.65 s in total
        // it is pressed and the panel has reached y 8.
        Engine.Seconds(0.25f);
        Assert.Equal(ButtonBehavior.ButtonState.beingPressed, plate.state);
        Engine.Seconds(0.4f);
        Assert.True(plate.IsPressed());
        Assert.Equal(8f, panel.position.y, 3);

        // Moving player 1 away to x -3 starts the release. 0.7 s is longer than secondsToDepress
        // (0.5), so the plate is back to unpressed and the panel is back at y 5.
        Player(1).transform.position = new Vector2(-3, 0.45f);
        Engine.Seconds(0.7f);
        Assert.Equal(ButtonBehavior.ButtonState.unpressed, plate.state);
        Assert.Equal(5f, panel.position.y, 3);
    }

    [Fact]
    public void EachEntryFlipsAToggleAndAStakeCarriesItsChildBody()
    {
        StartLevelWith(() =>
        {
            ToggleBehavior toggle = Toggle(new Vector2(5, 0.5f));
            GameObject stake = Scenes.Make("Stake", null, new Vector2(-8, 5));
            stake.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var s = stake.AddComponent<Stake>();
            s.activationObject = toggle.gameObject;
            s.unactivated = new Vector2(-8, 5);
            s.activated = new Vector2(-8, 9);
            // The rider is a child of the stake and sits 0.5 above it, so when the stake rises
            // from 5 to 9 the rider is expected at 9.5.
            GameObject rider = Scenes.Make("Rider", stake.transform, new Vector2(-8, 5.5f));
            rider.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            stake.AddComponent<StakeValueSetter>();
        });
        ToggleBehavior toggleBehavior = Find<ToggleBehavior>("Toggle");
        Transform stakeTransform = GameObject.Find("Stake").transform;

        // Player 1 entering the toggle turns it on, and 0.6 s is longer than secondsToActivate
        // (0.5).
        Player(1).transform.position = new Vector2(5, 0.45f);
        Engine.Seconds(0.6f);
        Assert.True(toggleBehavior.IsPressed());
        Assert.Equal(9f, stakeTransform.position.y, 3);
        Assert.Equal(9.5f, GameObject.Find("Rider").transform.position.y, 3);

        // Player 2 entering at the same x counts as a new entry and turns the toggle off, even
        // though player 1 is still inside.
        Player(2).transform.position = new Vector2(5, 1.5f);
        Engine.Seconds(0.6f);
        Assert.Equal(ToggleBehavior.ToggleState.inactive, toggleBehavior.state);
        Assert.Equal(5f, stakeTransform.position.y, 3);

        var setter = stakeTransform.GetComponent<StakeValueSetter>();
        // Disabling the Stake stops it from driving the position. setActivated then copies the
        // current (-7, 6) into activated, and goToUnactivated moves the stake back to (-8, 5) and
        // clears itself after one frame.
        stakeTransform.GetComponent<Stake>().enabled = false;
        stakeTransform.position = new Vector2(-7, 6);
        setter.setActivated = true;
        Engine.Frame();
        Assert.Equal(new Vector2(-7, 6), stakeTransform.GetComponent<Stake>().activated);
        setter.goToUnactivated = true;
        Engine.Frame();
        Assert.Equal(new Vector3(-8, 5, 0), stakeTransform.position);
        Assert.False(setter.goToUnactivated);
    }

    [Fact]
    public void APlayerMagnetizedToAMetalStakeRidesItThenLetsGoAndWalksOff()
    {
        StartLevelWith(() =>
        {
            ToggleBehavior toggle = Toggle(new Vector2(-3, 0.5f));
            GameObject stake = Scenes.Make("Metal Stake", null, new Vector2(6.5f, 1));
            stake.tag = "Dynamic Object";
            Scenes.Box(stake, new Vector2(1, 2), false, Scenes.MetalLayer);
            stake.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var s = stake.AddComponent<Stake>();
            s.smoothstep = true;
            s.activationObject = toggle.gameObject;
            s.unactivated = new Vector2(6.5f, 1);
            s.activated = new Vector2(6.5f, 5);
        });
        PlayerMovement player = Player(1);
        Engine.Hold();
        // Player 1 is placed just left of the stake, whose box spans x 6 to 7, before E is tapped
        // to magnetize.
        player.transform.position = new Vector2(5.55f, 0.45f);
        Tap(KeyCode.E, 2);
        Engine.Frame();
        Assert.True(player.magnetized);
        // Magnetizing makes the stake the player's parent, and that is how the player rides along
        // with it.
        Assert.Equal("Metal Stake", player.transform.parent.name);

        Player(2).transform.position = new Vector2(-3, 0.45f);
        Engine.Seconds(0.6f);
        // The stake rises 4 units (y 1 to 5), so the riding player moves from 0.45 to 4.45.
        Assert.Equal(4.45f, player.transform.position.y, 2);
        // Player 2 steps off and back on to make a second entry, which turns the toggle off and
        // brings the stake and rider back down to 0.45.
        Player(2).transform.position = new Vector2(-8, 0.45f);
        Engine.Frame(2);
        Player(2).transform.position = new Vector2(-3, 0.45f);
        Engine.Seconds(0.6f);
        Assert.Equal(0.45f, player.transform.position.y, 2);

        // A second E tap releases the magnet. Holding A for 20 frames must then move the player
        // more than 0.5 to the left and put it back under Players.
        Tap(KeyCode.E, 2);
        float x = player.transform.position.x;
        Engine.Hold(KeyCode.A);
        Engine.Frame(20);
        Engine.Hold();
        Assert.False(player.magnetized);
        Assert.True(player.transform.position.x < x - 0.5f);
        Assert.Equal("Players", player.transform.parent.name);
    }

    [Fact]
    public void AnExternalMagnetPullsPlayersSidewaysOnlyForceDelayAfterItsToggleTurnsOn()
    {
        StartLevelWith(() =>
        {
            Toggle(new Vector2(-3, 0.5f));
            GameObject holder = Scenes.Make("Magnet");
            Scenes.Make("Magnet Animations", holder.transform).AddComponent<Animator>();
            GameObject field = Trigger("Field", new Vector2(2, 1), new Vector2(6, 3));
            field.transform.SetParent(holder.transform);
            var magnet = field.AddComponent<ExternalMagnet>();
            magnet.activationObject = GameObject.Find("Toggle");
            magnet.attractionForce = 50;
            magnet.active = false;
        });
        ConstantForce2D pull = Player(2).GetComponent<ConstantForce2D>();
        Engine.Frame(5);
        // Player 2's ConstantForce2D carries the magnet's pull, and it stays zero while the magnet
        // is off.
        Assert.Equal(Vector2.zero, pull.relativeForce);

        Player(1).transform.position = new Vector2(-3, 0.45f);
        // FramesUntil waits up to ten frames for the toggle to set the magnet's active flag.
        Assert.True(FramesUntil(() => Find<ExternalMagnet>("Field").active, 10));
        // The force is still zero 0.3 s after activation and equals (50, 0), the attractionForce
        // along x, at 0.6 s. The delay before the pull therefore falls between those two times.
        Engine.Seconds(0.3f);
        Assert.Equal(Vector2.zero, pull.relativeForce);
        Engine.Seconds(0.3f);
        Assert.Equal(new Vector2(50, 0), pull.relativeForce);
        Assert.True(GameObject.Find("Magnet Animations").GetComponent<Animator>().GetBool("activated"));
        Engine.Seconds(0.5f);
        // Half a second of a pull of 50 must carry player 2 past x 0.2.
        Assert.True(Player(2).transform.position.x > 0.2f);
    }

    [Fact]
    public void ADeleterIsInProgressWhileAPlayerStaysAndDeleteKillsItsTarget()
    {
        StartLevelWith(() =>
        {
            // The zone spans x -1 to 1 at ground level, and a player's start position lies inside
            // it. Delete targets Player 2.
            GameObject zone = Trigger("Deleter", new Vector2(0, 0.5f), new Vector2(2, 1));
            Scenes.Make("Deleter Animations", zone.transform).AddComponent<Animator>();
            var deleter = zone.AddComponent<Deleter>();
            deleter.animations = zone.transform.GetChild(0).gameObject;
            deleter.objectToRestart = GameObject.Find("Player 2");
            deleter.deletingSound = WithSound(zone, "Deleting");
            deleter.deletedSound = WithSound(zone, "Deleted");
        });
        Deleter deleter = Find<Deleter>("Deleter");
        Engine.Frame(2);
        Assert.Equal(Deleter.DeleterState.inProgress, deleter.deleterState);
        // The deleter's animator is expected to hold state 1 while the deleter is in progress.
        Assert.Equal(1, GameObject.Find("Deleter Animations").GetComponent<Animator>().GetInteger("state"));

        // Delete acts at once: it sets the target's respawning flag, marks achievementDeleted,
        // plays the deleted sound and returns the deleter to inactive. Two more frames confirm it
        // stays inactive.
        deleter.Delete();
        Assert.True(Player(2).GetComponent<Animator>().GetBool("respawning"));
        Assert.True(deleter.achievementDeleted);
        Assert.Equal(Deleter.DeleterState.inactive, deleter.deleterState);
        Assert.True(deleter.deletedSound.GetComponent<AudioSource>().isPlaying);
        Engine.Frame(2);
        Assert.Equal(Deleter.DeleterState.inactive, deleter.deleterState);
    }
}
