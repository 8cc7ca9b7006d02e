/*
 * Builds small objects into the first level through StartLevelWith and checks single-purpose
 * components. These cover pixel snapping, circular motion, grass animation speed, movement driven
 * by a scrollbar and canvas camera setup. They also cover a bouncing, exploding "Liver", a mask
 * helper that changes how players render and reparents itself, and a scroll rect that ignores
 * dragging. Each test sets up its objects in the level's build callback, drives them with frames,
 * seconds or direct calls, then compares positions, components or animator values.
 */
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void EachEffectDoesWhatItsCodeSaysToItsObject()
    {
        StartLevelWith(() =>
        {
            GameObject parent = Scenes.Make("Pixel Parent", null, new Vector2(1.3f, -0.1f));
            Scenes.Make("Pixel Child", parent.transform).AddComponent<AccuratePixelator>();
            var circle = Scenes.Make("Circler").AddComponent<MoveInCircle>();
            circle.radius = 2;
            circle.speed = 1;
            circle.origin = new Vector2(5, 5);
            Scenes.Make("Grass").AddComponent<Animator>();
            GameObject.Find("Grass").AddComponent<Grass>();
            Scenes.Make("Pulse").AddComponent<Pulse>().pulseSpeed = 1;

            GameObject scroll = Scenes.Make("Scrollbar");
            var bar = scroll.AddComponent<Scrollbar>();
            var follower = Scenes.Make("Scroll Follower").AddComponent<ChangeByScrollbar>();
            follower.scrollbar = bar;
            follower.begin = new Vector2(0, 0);
            follower.end = new Vector2(0, 10);
            var canvas = Scenes.Make("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<SetCanvasToMainCamera>();
        });
        // A scrollbar value of 0.5 is halfway between begin (0, 0) and end (0, 10), so the
        // follower's y is expected to be 5.
        Find<Scrollbar>("Scrollbar").value = 0.5f;
        Engine.Seconds(1f);

        // The child of a parent at (1.3, -0.1) ends at (1.25, -0.0625). These are 20/16 and -1/16:
        // the multiples of 1/16 next to the parent's coordinates, on the side towards zero.
        Assert.Equal(new Vector3(1.25f, -0.0625f, 0), GameObject.Find("Pixel Child").transform.position);
        Vector3 circle = GameObject.Find("Circler").transform.position;
        // With radius 2 and origin (5, 5), the circler is at (5 + 2 sin t, 5 + 2 cos t) for the
        // current time t.
        Assert.Equal(5 + 2 * Mathf.Sin(Time.time), circle.x, 3);
        Assert.Equal(5 + 2 * Mathf.Cos(Time.time), circle.y, 3);
        // The grass animator's speed is expected to be sin t + 1, which ranges from 0 to 2.
        Assert.Equal(Mathf.Sin(Time.time) + 1, Find<Animator>("Grass").speed, 3);
        Assert.Equal(5f, GameObject.Find("Scroll Follower").transform.position.y, 3);
        Canvas canvasComponent = Find<Canvas>("Canvas");
        Assert.Same(Camera.main, canvasComponent.worldCamera);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvasComponent.renderMode);
        // The canvas is switched to screen-space-camera mode on the main camera and moved to the
        // "UI" sorting layer.
        Assert.Equal("UI", canvasComponent.sortingLayerName);
    }

    [Fact]
    public void TheLiverMakesAPlayerBounceAndBooms()
    {
        var bouncy = new PhysicsMaterial2D { bounciness = 1 };
        StartLevelWith(() =>
        {
            GameObject liver = Scenes.Make("Liver", null, new Vector2(4, 0.5f));
            Scenes.Box(liver, new Vector2(1, 1), true);
            Animator animator = liver.AddComponent<Animator>();
            liver.AddComponent<Liver>().bouncy = bouncy;
            // The "liver" clip gets a "Boom" event at 0.5 seconds, and after 0.6 seconds the Liver
            // object is gone.
            Engine.AddClipEvent(animator, "liver", true, 0.5f, "Boom");
        });
        // Player 1 is placed at the liver, and within three frames its collider uses the liver's
        // bouncy material.
        Player(1).transform.position = new Vector2(4, 0.45f);
        Engine.Frame(3);
        Assert.Same(bouncy, Player(1).GetComponent<BoxCollider2D>().sharedMaterial);
        Engine.Seconds(0.6f);
        Assert.Null(GameObject.Find("Liver"));
    }

    [Fact]
    public void TheMaskHelperShowsPlayersInsideTheMaskAndReparentsKeepingPosition()
    {
        StartLevelWith(() =>
        {
            // Both players get a ShadowCaster2D, so the test can check that the helper removes
            // player 2's.
            foreach (string name in new[] { "Player 1", "Player 2" }) GameObject.Find(name).AddComponent<ShadowCaster2D>();
            GameObject helper = Scenes.Make("Mask Helper", GameObject.Find("Player 1").transform.GetChild(0), new Vector2(2.5f, 1));
            helper.AddComponent<SpriteRenderer>();
            helper.AddComponent<MakePlayersVisibleInsideMask>();
        });
        MakePlayersVisibleInsideMask helper = Find<MakePlayersVisibleInsideMask>("Mask Helper");
        // Player 2's sprite becomes visible only inside the mask and loses its shadow caster.
        // SetCameraAnimation sets the main camera's "endoflevel" flag.
        helper.MakePlayersVisibleInsideMaskForRealNow();
        helper.SetCameraAnimation();
        Engine.Frame();
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, Player(2).GetComponent<SpriteRenderer>().maskInteraction);
        Assert.Null(Player(2).GetComponent<ShadowCaster2D>());
        Assert.True(Camera.main.GetComponent<Animator>().GetBool("endoflevel"));

        // Reparenting to the world parent moves the helper under "Players" and keeps its world
        // position at (2.5, 1). Reparenting to the local parent puts it back under player 1's
        // first child.
        helper.ReparentToWorldParent();
        Assert.Same(GameObject.Find("Players").transform, helper.transform.parent);
        Assert.Equal(new Vector3(2.5f, 1, 0), helper.transform.position);
        helper.ReparentToLocalParent();
        Assert.Same(Player(1).transform.GetChild(0), helper.transform.parent);
    }

    [Fact]
    public void ANoDragScrollRectIgnoresDragsThatMoveAPlainOne()
    {
        StartLevelWith(() =>
        {
            Scenes.Make("Plain").AddComponent<ScrollRect>().content = Scenes.Make("Plain Content").transform;
            Scenes.Make("No Drag").AddComponent<NoDragScrollRect>().content = Scenes.Make("Fixed Content").transform;
        });
        // One upward drag of 30 units is fed to both rects through the begin, drag and end calls.
        var drag = new PointerEventData(EventSystem.current) { delta = new Vector2(0, 30) };
        foreach (string name in new[] { "Plain", "No Drag" })
        {
            ScrollRect rect = Find<ScrollRect>(name);
            rect.OnBeginDrag(drag);
            rect.OnDrag(drag);
            rect.OnEndDrag(drag);
        }
        // The plain rect's content moves up by the drag's 30 units, while the NoDragScrollRect's
        // content stays at 0.
        Assert.Equal(30f, GameObject.Find("Plain Content").transform.position.y);
        Assert.Equal(0f, GameObject.Find("Fixed Content").transform.position.y);
    }
}
