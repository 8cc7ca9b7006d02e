// The example's scenes, built in code as the scene files would hold them: the game's scripts and
// the stand-in's types, with blank placeholders for art and sound.
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each constant is both a GameObject layer, set through Box, and a bit in LayerMask values
    /// built as 1 &lt;&lt; layer: GroundLayer gives 256 and MetalLayer 512.
    /// </summary>
    public const int GroundLayer = 8, MetalLayer = 9, PlayerLayer = 10;

    /// <summary>
    /// One mixer for the whole example: the "Master" group, which TrackManager routes every music
    /// layer to, and two child groups.
    /// </summary>
    public static readonly AudioMixer Mixer = Engine.Mixer("Master", "Master/playerLand", "Master/playerBump");

    /// <summary>Fills the build list: 0 "Level 1.1", 1 "Level 1.2", 2 "Chapter 1", 3 "Statistics Manager Scene".</summary>
    public static void AddAll()
    {
        // The order of these calls sets the build indices, so Program's Engine.Start(0) opens
        // "Level 1.1", the only level built with the collectible. Each build runs inside
        // Engine.Load, which holds back Awake until the whole scene exists, so fields filled after
        // AddComponent are already set when the scripts wake.
        Engine.AddScene("Level 1.1", () => Level(true));
        Engine.AddScene("Level 1.2", () => Level(false));
        Engine.AddScene("Chapter 1", Chapter);
        Engine.AddScene("Statistics Manager Scene", Statistics);
    }

    public static GameObject Make(string name, Transform parent = null, Vector2 position = default)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        // Set after parenting, as a world position, so a child made with the default lands at the
        // world origin rather than on its parent.
        g.transform.position = position;
        return g;
    }

    public static BoxCollider2D Box(GameObject g, Vector2 size, bool trigger = false, int layer = 0)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        // The layer is set on every call, including the default 0, so every trigger made here sits
        // on layer 0.
        g.layer = layer;
        return box;
    }

    public static TextMeshProUGUI Text(string name, Transform parent) => Make(name, parent).AddComponent<TextMeshProUGUI>();

    public static InputAction Key(string key) => new InputAction(binding: "<Keyboard>/" + key);

    public static InputAction Axis(string negative, string positive)
    {
        var action = new InputAction();
        // A one-dimensional composite: the negative key reads -1 and the positive +1, so Axis("a",
        // "d") reads 1 while D is held.
        action.AddCompositeBinding("1DAxis").With("Negative", "<Keyboard>/" + negative).With("Positive", "<Keyboard>/" + positive);
        return action;
    }

    /// <summary>
    /// A one-second placeholder clip: 44100 samples of one channel at 44100 Hz, not streamed.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    static GameObject Sound(string name, Transform parent)
    {
        GameObject g = Make(name, parent);
        g.AddComponent<AudioSource>().clip = Clip(name);
        return g;
    }

    /// <summary>A prefab whose child holds the particle system, as PlayerMovement.MakeParticles expects.</summary>
    static GameObject Particles(string name)
    {
        GameObject root = Make(name);
        Make("Particles", root.transform).AddComponent<ParticleSystem>();
        // Prefab takes the whole tree out of the scene and keeps its scripts from waking, so it
        // acts only through copies.
        return Engine.Prefab(root);
    }

    static GameObject Fragments()
    {
        GameObject root = Make("Fragments");
        var launcher = root.AddComponent<FragmentLauncher>();
        // The launcher starts in the destroying state, with x direction between -1 and 1, y
        // between 0.5 and 1, speed between 2 and 5, and a despawn time of 1.
        launcher.state = FragmentLauncher.SynthesisState.destroying;
        launcher.xDirectionMin = -1; launcher.xDirectionMax = 1;
        launcher.yDirectionMin = 0.5f; launcher.yDirectionMax = 1;
        launcher.speedMin = 2; launcher.speedMax = 5;
        launcher.despawnTime = 1;
        // Four pieces, each a solid 0.2 by 0.2 box on layer 0 with its own body, animator and
        // FragmentBehavior.
        for (int i = 0; i < 4; i++)
        {
            GameObject piece = Make("Fragment " + i, root.transform);
            piece.AddComponent<Rigidbody2D>();
            Box(piece, new Vector2(0.2f, 0.2f));
            piece.AddComponent<Animator>();
            piece.AddComponent<FragmentBehavior>();
        }
        return Engine.Prefab(root);
    }

    /// <summary>A player with every component PlayerMovement reads, and the death clip's events.</summary>
    public static PlayerMovement Player(string name, Transform holder, Vector2 position, GameObject levelEnd)
    {
        GameObject g = Make(name, holder, position);
        g.tag = "Player";
        // Made first so that it is child 0, which magnetAnimationsObject reads below; the sound
        // children are added later and come after it.
        Make("Animations", g.transform).AddComponent<Animator>();
        g.AddComponent<SpriteRenderer>();
        // Engine.Physics multiplies gravity by this, so the player accelerates downward at twice
        // Physics2D.gravity.
        g.AddComponent<Rigidbody2D>().gravityScale = 2;
        g.AddComponent<ConstantForce2D>();
        Box(g, new Vector2(0.9f, 0.9f), false, PlayerLayer);
        // A second Animator on the player object itself, apart from the child's; the clip events
        // below and theAnimatorUsedForRespawningWithTheNewAnimation both use this one.
        Animator animator = g.AddComponent<Animator>();
        var metal = g.AddComponent<MetalInteraction>();
        metal.metal = 1 << MetalLayer;
        metal.metalDistanceCheck = 0.1f;
        metal.ceilingDistanceCheck = 0.1f;

        var player = g.AddComponent<PlayerMovement>();
        // Four masks: ground and metal together (256 | 512 = 768), ground alone (256), then metal
        // alone twice (512). MetalInteraction's metal mask above is also 512.
        player.ground = new LayerMask[] { (1 << GroundLayer) | (1 << MetalLayer), 1 << GroundLayer, 1 << MetalLayer, 1 << MetalLayer };
        player.walkSpeed = 5;
        player.jumpSpeed = 10;
        player.coyoteTime = 0.1f;
        player.jumpLenience = 0.15f;
        player.groundCheckDistance = 0.25f;
        player.ceilingCheckDistance = 0.1f;
        player.ceilingIncrement = 0.01f;
        player.moveSoundFade = 0.2f;
        player.horizontalMovement = Axis("a", "d");
        player.jumpAction = Key("space");
        player.magnetizeAction = Key("e");
        player.magnetAnimationsObject = g.transform.GetChild(0).gameObject;
        player.levelEndController = levelEnd;
        // Each Player call builds its own fragment and particle prefabs, so the two players share
        // none of them.
        player.fragmentObject = Fragments();
        player.groundParticles = new List<GameObject> { Particles("Ground Dust") };
        player.dirtParticles = new List<GameObject> { Particles("Ceiling Dirt") };
        player.jumpSound = Sound("Jump Sound", g.transform);
        player.moveSound = Sound("Move Sound", g.transform);
        player.theAnimatorUsedForRespawningWithTheNewAnimation = animator;

        // Setting this animator's bool "respawning" to true sends Respawning at once and Respawn
        // one second later, and "respawn" true sends DoneRespawning after half a second. Engine
        // delivers each message to every awake script on the player object.
        Engine.AddClipEvent(animator, "respawning", true, 0f, "Respawning");
        Engine.AddClipEvent(animator, "respawning", true, 1f, "Respawn");
        Engine.AddClipEvent(animator, "respawn", true, 0.5f, "DoneRespawning");
        return player;
    }

    /// <summary>A Fade whose animation calls FadeControl's exits as the fade-out clips end.</summary>
    public static FadeControl Fade(Transform parent)
    {
        GameObject g = Make("Fade", parent);
        Animator animator = g.AddComponent<Animator>();
        var fade = g.AddComponent<FadeControl>();
        fade.animationObject = g;
        // Setting the int "fadeState" to one of these states sends its method one second later,
        // for example fadingOut leads to ToTarget. animationObject points back at this same
        // object, the one holding these events.
        Engine.AddClipEvent(animator, "fadeState", (int)FadeControl.FadeState.fadingOut, 1f, "ToTarget");
        Engine.AddClipEvent(animator, "fadeState", (int)FadeControl.FadeState.fadingOutToTitle, 1f, "ToTitleScreen");
        Engine.AddClipEvent(animator, "fadeState", (int)FadeControl.FadeState.credits, 1f, "ToCredits");
        return fade;
    }

    public static Goal Goal(string name, Vector2 position)
    {
        GameObject g = Make(name, null, position);
        Box(g, new Vector2(2, 1), true);
        Make("Light", g.transform).AddComponent<Animator>();
        return g.AddComponent<Goal>();
    }

    static Button UIButton(string name, Transform parent)
    {
        GameObject g = Make(name, parent);
        Text("Label", g.transform);
        return g.AddComponent<Button>();
    }

    /// <summary>Ground from x -10 to 30 with its top at y 0, a metal wall at x 15, a hazard at x -6, and two players walking right to their goals.</summary>
    public static void Level(bool withCollectible)
    {
        Make("Statistics Manager Scene Loader").AddComponent<StatisticsManagerSceneLoader>();

        GameObject levelEnd = Make("Level End");
        // The Fade is a child of Level End. Both players get Level End before LevelEnd itself is
        // added, which does not matter to Awake here.
        FadeControl fade = Fade(levelEnd.transform);

        // Centre (10, -0.5) and size 40 by 1 give x -10 to 30 and a top at y 0. The wall centred
        // at 15.5 spans x 15 to 16 and y 0 to 4.
        Box(Make("Ground", null, new Vector2(10, -0.5f)), new Vector2(40, 1), false, GroundLayer);
        Box(Make("Metal Wall", null, new Vector2(15.5f, 2)), new Vector2(1, 4), false, MetalLayer);
        GameObject hazard = Make("Spikes", null, new Vector2(-6, 0.25f));
        hazard.tag = "Hazard";
        // A trigger from y 0 to 0.5 around x -6, tagged "Hazard", left of both players' starting
        // points.
        Box(hazard, new Vector2(1, 0.5f), true);

        GameObject holder = Make("Players");
        holder.AddComponent<OneDieAllDie>();
        PlayerMovement first = Player("Player 1", holder.transform, new Vector2(2, 0.45f), levelEnd);
        // Centred at y 0.45, a 0.9 box has its bottom on the ground's top at y 0. Player 2 starts
        // two units behind Player 1, and both players are children of the OneDieAllDie holder.
        PlayerMovement second = Player("Player 2", holder.transform, new Vector2(0, 0.45f), levelEnd);

        var end = levelEnd.AddComponent<LevelEnd>();
        // Goal 1 covers x 9 to 11 and Goal 2 covers x 7 to 9, each from y 0 to 1.
        end.goals = new[] { Goal("Goal 1", new Vector2(10, 0.5f)).gameObject, Goal("Goal 2", new Vector2(8, 0.5f)).gameObject };
        end.fade = fade.gameObject;

        GameObject camera = Make("Main Camera", null, new Vector2(1, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 6;
        // Kinematic, so Engine.Physics moves it only by its velocity, with no gravity and no
        // blocking. It starts at x 1, halfway between the players.
        camera.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        camera.AddComponent<Animator>();
        var follow = camera.AddComponent<CameraFollow>();
        follow.objectsToFollow = new[] { first.gameObject, second.gameObject };
        follow.LeftLimit = -50; follow.RightLimit = 50; follow.LowerLimit = -50; follow.UpperLimit = 50;
        follow.ZOffset = -10;
        follow.smoothTime = 0.3f;
        follow.maxSpeed = 20;
        follow.multiplier = 1.5f;
        follow.speed = 1;
        follow.magnetize = Key("e");

        if (withCollectible)
        {
            // A 0.5 trigger from y 0.35 to 0.85 at x 5, in the path of a player walking right,
            // whose box spans y 0 to 0.9.
            GameObject collectible = Make("Collectible Holder", null, new Vector2(5, 0.6f));
            Box(collectible, new Vector2(0.5f, 0.5f), true);
            collectible.AddComponent<Animator>();
            Make("Collectible", collectible.transform).AddComponent<SpriteRenderer>();
            var c = collectible.AddComponent<Collectible>();
            c.speed = 1;
            c.distance = 0.2f;
            c.particleSystems = new GameObject[0];
            c.notCollectedSprite = new Sprite { name = "Not Collected" };
            c.collectedSprite = new Sprite { name = "Collected" };
            c.collectedSound = Sound("Collected Sound", collectible.transform);
        }

        GameObject pause = Make("Pause Menu");
        pause.AddComponent<Animator>();
        var menu = pause.AddComponent<PauseMenuManager>();
        menu.previousLevelButton = UIButton("Previous", pause.transform);
        menu.resumeButton = UIButton("Resume", pause.transform);
        menu.nextButton = UIButton("Next", pause.transform);
        // Only a gamepad's start button is bound to pause; no keyboard key is.
        menu.pauseAction = new InputAction(binding: "<Gamepad>/start");
        menu.previousLevelButton.onClick.AddListener(menu.FadeOutToPrevious);
        menu.resumeButton.onClick.AddListener(menu.Resume);
        menu.nextButton.onClick.AddListener(menu.FadeOutToNext);
    }

    /// <summary>The scene shown at the end of a chapter.</summary>
    public static void Chapter()
    {
        Make("Statistics Manager Scene Loader").AddComponent<StatisticsManagerSceneLoader>();
        Fade(null);
    }

    static SoundEffect Effect(string name) => new SoundEffect { soundEffectName = name, soundEffect = Clip(name), mixer = Mixer };

    public static void Statistics()
    {
        GameObject manager = Make("Statistics Manager");
        // Within one scene build, Awake runs in the order the components were added, so
        // SteamManager wakes before StatisticsManager.
        manager.AddComponent<SteamManager>();
        var statistics = manager.AddComponent<StatisticsManager>();
        statistics.mobileToggle = Key("m");
        statistics.horizontal = Axis("leftArrow", "rightArrow");
        statistics.vertical = Axis("downArrow", "upArrow");
        statistics.b = Key("b");
        statistics.a = Key("a");
        statistics.start = Key("enter");

        var sounds = manager.AddComponent<SoundEffectManager>();
        foreach (string name in new[] { "playerLand", "playerBump", "drone", "playerLandMetal", "playerBumpMetal" }) sounds.soundEffects.Add(Effect(name));
        GameObject soundBase = Make("Sound Effect");
        soundBase.AddComponent<AudioSource>();
        sounds.soundEffectBase = Engine.Prefab(soundBase);

        GameObject track = Make("Chapter 1 Track");
        // Base uses the Scene trigger and lists both levels. Drums uses Movement, so TrackManager
        // unmutes it only while some player's virtualAxisX is nonzero. Both layers also need
        // settingMusic at 1.
        track.AddComponent<TrackManager>().musicTrack = new MusicTrack
        {
            trackName = "Chapter 1",
            trackScenes = new List<string> { "Level 1.1", "Level 1.2" },
            defaultMixer = Mixer,
            trackLayers = new List<TrackLayer>
            {
                new TrackLayer { layerName = "Base", layerTrack = Clip("Base"), enableTrigger = TrackLayer.EnableTrigger.Scene, layerScenes = new List<string> { "Level 1.1", "Level 1.2" } },
                new TrackLayer { layerName = "Drums", layerTrack = Clip("Drums"), enableTrigger = TrackLayer.EnableTrigger.Movement, layerScenes = new List<string>() }
            }
        };
        // Passed as a prefab, so this track's TrackManager does not start here; only a copy made
        // from it can play.
        manager.AddComponent<MusicManager>().musicTrackObjects = new List<GameObject> { Engine.Prefab(track) };

        GameObject banner = Make("Achievement Banner");
        banner.AddComponent<Canvas>();
        Make("Background", banner.transform);
        Text("Description", banner.transform);
        Text("Title", Make("Title Holder", banner.transform).transform);
        // Also a prefab: a Canvas holding Background and Description, with Title inside Title
        // Holder.
        manager.AddComponent<AchievementManager>().achievementCanvas = Engine.Prefab(banner);

        GameObject events = Make("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<JankyEventSystem>();

        GameObject console = Make("Debug Console");
        console.AddComponent<Animator>();
        var debugConsole = console.AddComponent<DebugConsole>();
        // consoleText is what Program prints under "== Console" after the run.
        debugConsole.consoleText = Text("Console Text", console.transform);
        debugConsole.coolFakeLine = Text("Input Line", console.transform);
        // Engine.Type writes into this field only while the EventSystem has it selected; otherwise
        // typed lines are dropped.
        debugConsole.consoleInputField = Make("Input Field", console.transform).AddComponent<TMP_InputField>();

        GameObject timer = Make("Timer");
        timer.AddComponent<TextMeshProUGUI>();
        timer.AddComponent<PlayerPrefDisplay>().formatType = PlayerPrefDisplay.FormatType.timeReadout;
        GameObject fps = Make("FPS Readout");
        fps.AddComponent<TextMeshProUGUI>();
        fps.AddComponent<PlayerPrefDisplay>().formatType = PlayerPrefDisplay.FormatType.fpsReadout;
        Text("FPS Text", null);
    }
}
