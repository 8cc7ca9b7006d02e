/*
 * Camera tests for the example level's CameraFollow and for two scenes built here. One is a free
 * camera driven by CameraZoomChanger; the other is a title camera that walks nodes with
 * NodeFollower. Each built scene is registered with Engine.AddScene and started at build index 0,
 * and checks follow fixed spans of frames or seconds.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    [Fact]
    public void TheLevelOpensZoomedEasesInFollowsThePlayersAndEasesOutAtTheEnd()
    {
        StartExample();
        Camera camera = Camera.main;
        // The level opens zoomed out at almost 9. After 1.2 seconds it has eased to 6, centred
        // near the players' start at (1, 0.45), with z kept at -10.
        Assert.InRange(camera.orthographicSize, 8.9f, 9f);

        Engine.Seconds(1.2f);
        Assert.Equal(6f, camera.orthographicSize, 3);
        Assert.Equal(1f, camera.transform.position.x, 1);
        Assert.Equal(0.45f, camera.transform.position.y, 1);
        Assert.Equal(-10f, camera.transform.position.z);

        Player(1).transform.position = new Vector2(10, 0.45f);
        Player(2).transform.position = new Vector2(8, 0.45f);
        // With both players at the end, the view eases back out to 9 and moves right.
        Engine.Seconds(1.5f);
        Assert.Equal(9f, camera.orthographicSize, 2);
        Assert.True(camera.transform.position.x > 2f);
    }

    [Fact]
    public void TheCameraStaysInsideItsLimitsAndWidensForSpreadPlayers()
    {
        StartExample();
        CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
        // A RightLimit of 0.5 holds the camera left of the players' x of about 1. Moving player 2
        // far left later makes dynamic zoom widen the view.
        follow.RightLimit = 0.5f;
        follow.allowDynamicZoom = true;
        Engine.Seconds(1.2f);
        Assert.Equal(0.5f, Camera.main.transform.position.x, 3);
        Assert.Equal(6f, Camera.main.orthographicSize, 2);

        Player(2).transform.position = new Vector2(-25, 0.45f);
        Engine.Seconds(2f);
        Assert.True(Camera.main.orthographicSize > 6.1f);

        // The limit is lifted, and ground is put at x 200 so the players can stand there. With
        // maxSpeed 1, the camera placed 10 units short moves at most 0.2 in a second, and the zoom
        // stays near 6.
        follow.RightLimit = 500;
        follow.maxSpeed = 1;
        Scenes.Box(Scenes.Make("Far Ground", null, new Vector2(200, -0.5f)), new Vector2(10, 1), false, Scenes.GroundLayer);
        for (int n = 1; n <= 2; n++)
        {
            Player(n).body.linearVelocity = Vector2.zero;
            Player(n).transform.position = new Vector2(200, 0.45f);
        }
        Camera.main.transform.position = new Vector3(190, 0.45f, -10);
        Camera.main.orthographicSize = 6f;
        Engine.Seconds(1f);
        Assert.InRange(Camera.main.transform.position.x, 190f, 190.2f);
        Assert.Equal(6f, Camera.main.orthographicSize, 1);
    }

    static void FreeCameraScene()
    {
        GameObject g = Scenes.Make("Main Camera");
        g.tag = "MainCamera";
        g.AddComponent<Camera>();
        var zoom = g.AddComponent<CameraZoomChanger>();
        zoom.sensitivity = 0.1f;
        zoom.speed = 0.5f;
        zoom.minMultiplier = 0.5f;
        zoom.maxMultiplier = 2f;
    }

    [Fact]
    public void TheFreeCameraZoomsOnScrollPansOnRightDragAndReturnsOnR()
    {
        Engine.AddScene("Demolition Simulator", FreeCameraScene);
        Engine.Start(0);
        Camera camera = Camera.main;

        // One scroll step settles the size at 4.5 within 0.5 seconds.
        Engine.Scroll(new Vector2(0, 1));
        Engine.Seconds(0.5f);
        Assert.Equal(4.5f, camera.orthographicSize, 2);

        Engine.MouseAt(new Vector2(960, 540));
        Engine.Hold(KeyCode.Mouse1);
        Engine.Frame();
        // A 108-pixel right-button drag to the right moves the camera 0.9 left. On a
        // 1080-pixel-high screen, size 4.5 shows 9 units, which is 120 pixels per unit, and 108 /
        // 120 = 0.9.
        Engine.MouseAt(new Vector2(1068, 540));
        Engine.Frame();
        Assert.Equal(-0.9f, camera.transform.position.x, 2);

        // One frame of R starts the return, and 60 frames later x is within 0.5 of 0.
        Engine.Hold(KeyCode.R);
        Engine.Frame();
        Engine.Hold();
        Engine.Frame(60);
        Assert.True(Mathf.Abs(camera.transform.position.x) <= 0.5f);
    }

    static void TitleScene()
    {
        var title = Scenes.Make("Title").AddComponent<TitleAnimation>();
        title.gameObject.AddComponent<Animator>();
        GameObject camera = Scenes.Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var follower = camera.AddComponent<NodeFollower>();
        follower.titleAnimation = title;
        follower.tolerance = 0.05f;
        follower.nodes = new List<Node>();
        // Three nodes at x 0, 2 and 4 ask for title states 1 to 3 and zooms 5 to 7. So the walk
        // ends near x 4 with a size near 7.
        for (int i = 0; i < 3; i++)
        {
            var node = Scenes.Make("Node " + i, null, new Vector2(i * 2, 0)).AddComponent<Node>();
            node.titleStateAt = i + 1;
            node.zoomAt = 5 + i;
            node.speedTo = 4;
            follower.nodes.Add(node);
        }
    }

    [Fact]
    public void TheTitleCameraWalksItsNodesAndAnyKeySkipsTheTitle()
    {
        Engine.AddScene("Title Screen", TitleScene);
        Engine.Start(0);
        TitleAnimation title = Find<TitleAnimation>("Title");
        NodeFollower follower = Camera.main.GetComponent<NodeFollower>();

        Engine.Seconds(0.25f);
        Assert.Equal(1, title.titleAnimationState);
        Engine.Seconds(1.5f);
        Assert.False(follower.active);
        Assert.InRange(Camera.main.transform.position.x, 3.9f, 4f);
        Assert.InRange(Camera.main.orthographicSize, 6.9f, 7f);
        Assert.Equal(3, title.GetComponent<Animator>().GetInteger("titleState"));

        title.SetStateTo(2);
        Engine.Hold(KeyCode.Space);
        Engine.Frame();
        Assert.Equal(3, title.titleAnimationState);
    }

    [Fact]
    public void ALaterLoadJumpsTheTitleToItsEnd()
    {
        // With initialLoad cleared, the camera starts at the last node and the NodeFollower is
        // removed. A frame later titleState is 4, one past the last node's 3.
        StatisticsManager.initialLoad = false;
        Engine.AddScene("Title Screen", TitleScene);
        Engine.Start(0);
        Assert.Equal(4f, Camera.main.transform.position.x);
        Assert.Null(Camera.main.GetComponent<NodeFollower>());
        Engine.Frame();
        Assert.Equal(4, Find<Animator>("Title").GetInteger("titleState"));
    }
}
