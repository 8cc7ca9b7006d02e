/*
 * Tests the rain system on a hand-built storm scene. Storm lays a ground floor, a raised roof and
 * a two-row Ground tilemap, then adds a RainManager with splash and mask prefabs, lightning, and
 * one Rain sheet. After some frames the test checks where drops hit, which tiles get masks, and
 * how far the sheet drifts. It also checks that lightning fires within a minute and how the hits
 * change once a slab covers everything.
 */
using StandIn;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class RainTests : GameTest
{
    /// <summary>A floor from x -10 to 10 with a roof over x 2 to 6, a Ground tilemap of two rows, rain and its sheet.</summary>
    static void Storm()
    {
        Scenes.Box(Scenes.Make("Floor", null, new Vector2(0, -0.5f)), new Vector2(20, 1), false, Scenes.GroundLayer);
        Scenes.Box(Scenes.Make("Roof", null, new Vector2(4, 3)), new Vector2(4, 0.5f), false, Scenes.GroundLayer);
        GameObject grid = Scenes.Make("Grid");
        grid.AddComponent<Grid>();
        Tilemap tiles = Scenes.Make("Ground", grid.transform).AddComponent<Tilemap>();
        for (int x = 0; x < 5; x++)
        {
            tiles.SetTile(new Vector3Int(x, 0, 0), new Tile());
            tiles.SetTile(new Vector3Int(x, 1, 0), new Tile());
        }

        var rain = Scenes.Make("Rain", null, new Vector2(0, 0)).AddComponent<RainManager>();
        rain.splash = Engine.Prefab(Scenes.Make("Splash"));
        rain.rainMask = Engine.Prefab(Scenes.Make("Rain Mask"));
        rain.lightning = Scenes.Make("Lightning");
        rain.lightning.AddComponent<Animator>();
        rain.size = 16;
        rain.angle = new Vector2(0, -1);
        rain.intensity = 32;
        rain.frequency = 5;
        // Only the ground layer counts as solid, so both the floor and the roof stop the rain.
        rain.solidObjects = 1 << Scenes.GroundLayer;

        var sheet = Scenes.Make("Rain Sheet", rain.transform).AddComponent<Rain>();
        sheet.direction = new Vector2(-1, -1);
        sheet.speed = 6;
        sheet.width = 4;
    }

    [Fact]
    public void RainSplashesOnOpenGroundNotUnderCoverAndMasksTheGroundsEdgeTiles()
    {
        Engine.AddScene("Storm", Storm);
        Engine.Start(0);
        Engine.Frame(10);
        RainManager rain = Find<RainManager>("Rain");

        Assert.NotEmpty(rain.rainHitPointsVertical);
        // Vertical hits land on the floor top (y 0) left of the roof and on the roof top (3.25 = 3
        // + 0.5 / 2). None land on the floor under the roof between x 2 and 6.
        Assert.Contains(rain.rainHitPointsVertical, p => p.y == 0f && p.x < 2f);
        Assert.Contains(rain.rainHitPointsVertical, p => p.y == 3.25f);
        Assert.DoesNotContain(rain.rainHitPointsVertical, p => p.y == 0f && p.x > 2f && p.x < 6f);
        // Every side hit sits at x 10 or x 6, the right edges of the floor and the roof.
        Assert.All(rain.rainHitPoints, p => Assert.True(p.x == 10f || p.x == 6f));

        Transform masks = GameObject.Find("Ground").transform;
        Assert.Equal(6, masks.childCount);
        // Child 1 at (0.5, 1.5) is the centre of the tile in column 0, row 1.
        Assert.Equal(new Vector3(0.5f, 1.5f, 0), masks.GetChild(1).position);
        Assert.NotNull(rain.transform.Find("Splash(Clone)"));

        Transform sheet = GameObject.Find("Rain Sheet").transform;
        Engine.Seconds(2f);
        // After two seconds the sheet's local offset must stay within ±4 on both axes, even though
        // it moves at speed 6.
        Assert.InRange(sheet.localPosition.x, -4f, 4f);
        Assert.InRange(sheet.localPosition.y, -4f, 4f);

        Engine.Seconds(58f);
        Assert.True(GameObject.Find("Lightning").GetComponent<Animator>().GetBool("lightning"));

        // A 60-wide ground slab at y 20 sits above all the rain, so after 1.5 s no side hits
        // remain.
        Scenes.Box(Scenes.Make("Cover", null, new Vector2(0, 20)), new Vector2(60, 1), false, Scenes.GroundLayer);
        Engine.Seconds(1.5f);
        Assert.Empty(rain.rainHitPoints);
        Assert.Equal(21f, rain.transform.GetChild(rain.transform.childCount - 1).position.y);
    }
}
