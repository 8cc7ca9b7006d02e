/*
 * Checks the demolition tools. A button component shatters a clicked player into a fragments
 * prefab. In a sandbox scene, clicks spawn players that do not respawn, and a button clears the
 * leftover fragments. Sandbox builds that scene's objects in code and Fragments builds the prefab.
 * ClickAt turns a world point into a one-frame left click, so tests can aim at players by their
 * positions.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class DemolitionTests : GameTest
{
    /// <summary>Clicks the left mouse button over a world point, as seen by the main camera.</summary>
    static void ClickAt(Vector2 world)
    {
        Camera camera = Camera.main;
        // Screen pixels per world unit for an orthographic camera. With a view 1080 pixels high
        // and orthographic size 5, 1080 / 10 = 108, so a point 2 units right of the camera lands
        // 216 pixels right of the screen centre.
        float pixelsPerUnit = camera.pixelHeight / (camera.orthographicSize * 2f);
        Vector3 offset = (Vector3)world - camera.transform.position;
        Engine.MouseAt(new Vector2(camera.pixelWidth / 2f + offset.x * pixelsPerUnit, camera.pixelHeight / 2f + offset.y * pixelsPerUnit));
        Engine.Hold(KeyCode.Mouse0);
        Engine.Frame();
        Engine.Hold();
    }

    /// <summary>
    /// A minimal fragments prefab: a root that launches fragments and one piece with a Rigidbody2D
    /// and an Animator. Engine.Prefab turns it into the object that is instantiated as "Click
    /// Fragments(Clone)".
    /// </summary>
    static GameObject Fragments()
    {
        GameObject root = Scenes.Make("Click Fragments");
        root.AddComponent<FragmentLauncher>().despawnTime = 0.5f;
        GameObject piece = Scenes.Make("Piece", root.transform);
        piece.AddComponent<Rigidbody2D>();
        piece.AddComponent<Animator>();
        return Engine.Prefab(root);
    }

    /// <summary>The sandbox: ground, a camera, a spawner of players that do not respawn, and the despawn button.</summary>
    static void Sandbox()
    {
        Scenes.Make("Statistics Manager Scene Loader").AddComponent<StatisticsManagerSceneLoader>();
        GameObject levelEnd = Scenes.Make("Level End");
        Scenes.Fade(levelEnd.transform);
        // The level end's only goal sits 50 units up, far above the top of the ground at y 0
        // (centre -0.5, height 1), so players cannot end the sandbox level by reaching it.
        levelEnd.AddComponent<LevelEnd>().goals = new[] { Scenes.Goal("Unreachable Goal", new Vector2(0, 50)).gameObject };
        Scenes.Box(Scenes.Make("Ground", null, new Vector2(0, -0.5f)), new Vector2(40, 1), false, Scenes.GroundLayer);
        GameObject camera = Scenes.Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var spawner = Scenes.Make("Spawner").AddComponent<PlayerSpawner>();
        // The spawner's one spawnable is a prefab of a player built by Scenes.Player; the second
        // test checks that spawned copies have enableRespawn turned off.
        spawner.spawnables = new[] { Engine.Prefab(Scenes.Player("Sandbox Player", null, Vector2.zero, levelEnd).gameObject) };
        Scenes.Make("Despawn Button").AddComponent<DespawnAllFragments>();
    }

    [Fact]
    public void ClickingAPlayerBreaksItAndLaterFadesToTheDemolitionSimulator()
    {
        Scenes.AddAll();
        Engine.AddScene("Demolition Simulator", Sandbox);
        Engine.Start(0);
        Engine.Frame();
        var button = Scenes.Make("Demolition Button").AddComponent<DemolitionSimButton>();
        button.fragments = Fragments();
        Engine.Frame(2);

        ClickAt(Player(1).transform.position);
        Assert.False(Player(1).GetComponent<SpriteRenderer>().enabled);
        Assert.False(Player(1).GetComponent<BoxCollider2D>().enabled);
        Assert.NotNull(GameObject.Find("Click Fragments(Clone)"));
        // The fragments are placed under the same parent as the broken player, whose sprite and
        // collider are now off.
        Assert.Same(Player(1).transform.parent, GameObject.Find("Click Fragments(Clone)").transform.parent);

        // After 2.1 seconds, sceneCameFrom holds 0, the build index the test started on. Another
        // 1.1 seconds finishes the fade into the Demolition Simulator, with the statistics scene
        // kept loaded.
        Engine.Seconds(2.1f);
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("sceneCameFrom"));
        Engine.Seconds(1.1f);
        Assert.Equal("Statistics Manager Scene, Demolition Simulator", LoadedScenes());
    }

    [Fact]
    public void ASpawnedSandboxPlayerIsDestroyedInsteadOfRespawnedAndItsFragmentsDespawn()
    {
        Scenes.AddAll();
        Engine.AddScene("Demolition Simulator", Sandbox);
        Engine.Start(4);
        Engine.Frame();

        // Clicking empty space at (2, 3) spawns a player there, and one second later it has fallen
        // onto the ground at y about 0.45.
        ClickAt(new Vector2(2, 3));
        PlayerMovement spawned = Object.FindFirstObjectByType<PlayerMovement>();
        Assert.False(spawned.enableRespawn);
        Assert.Equal(2f, spawned.transform.position.x, 1);
        Engine.Seconds(1f);
        Assert.Equal(0.45f, spawned.transform.position.y, 2);

        ClickAt(spawned.transform.position);
        // Clicking the spawned player sets "respawning" as a death does. Yet 1.1 seconds later it
        // has been destroyed instead of respawned, and no death is counted.
        Assert.True(spawned.GetComponent<Animator>().GetBool("respawning"));
        Engine.Frame(2);
        Assert.NotNull(Object.FindFirstObjectByType<FragmentLauncher>());
        Engine.Seconds(1.1f);
        Assert.Null(Object.FindFirstObjectByType<PlayerMovement>());
        Assert.Equal(0, StatisticsManager.levelDeaths);

        // The despawn method is called directly; 1.6 seconds later no FragmentLauncher is left.
        Find<DespawnAllFragments>("Despawn Button").DespawnAllFragmentsForRealNow();
        Engine.Seconds(1.6f);
        Assert.Null(Object.FindFirstObjectByType<FragmentLauncher>());
    }
}
