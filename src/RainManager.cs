/*
 * Produces rain splashes and lightning for a 2D scene. Each frame UpdatePoints casts rays leftward
 * from 100 units right of this object and downward from 100 units above it, spread across size
 * with random jitter. It keeps the points where a ray struck solidObjects and a second ray back
 * along -angle found nothing. The Rain coroutine alternates between the two lists, spawning a
 * splash at a random point and destroying it after one second. Lightning fires an animator trigger
 * at random intervals, and Start may place masks along exposed edges of a Ground tilemap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class RainManager : MonoBehaviour
{
    public GameObject splash;
    public GameObject rainMask;
    public GameObject lightning;
    public float size;
    public Vector2 angle;
    /// <summary>
    /// Number of rays per direction each frame, and the divisor that sets their spacing across
    /// size.
    /// </summary>
    public float intensity;
    public float frequency;
    /// <summary>
    /// Half-width of the uniform random jitter added to each ray's offset.
    /// </summary>
    public float variance;
    public bool disableAutoMasking;
    public List<Vector2> rainHitPoints = new();
    public List<Vector2> rainHitPointsVertical = new();
    public LayerMask solidObjects;

    void Start()
    {
        UpdatePoints();
        GenerateMask();
        StartCoroutine(Rain());
        StartCoroutine(Lightning());
    }

    void Update()
    {
        UpdatePoints(); 
    }
    

    void GenerateMask()
    {
        if (disableAutoMasking) 
            return; 
        
        
        // Needs a scene object named Ground with a Tilemap; masks are parented to that tilemap.
        Tilemap tilemap = GameObject.Find("Ground").GetComponent<Tilemap>();
        
        for (int x = tilemap.cellBounds.min.x; x < tilemap.cellBounds.max.x; x++)
        {
            for (int y = tilemap.cellBounds.min.y; y < tilemap.cellBounds.max.y; y++)
            {
                for (int z = tilemap.cellBounds.min.z; z < tilemap.cellBounds.max.z; z++)
                {
                    Vector3Int pos = new Vector3Int(x, y, z);
                    TileBase tile = tilemap.GetTile(pos);
                    TileBase back1 = tilemap.GetTile(new Vector3Int(x, y + 1, z));
                    TileBase back2 = tilemap.GetTile(new Vector3Int(x + 1, y, z));
                    TileBase front1 = tilemap.GetTile(new Vector3Int(x, y - 1, z));
                    TileBase front2 = tilemap.GetTile(new Vector3Int(x - 1, y, z));
                    if (tile != null)
                    {
                        // A filled tile gets a mask when the cell below it or the cell to its left
                        // is empty.
                        if (front2 == null || front1 == null)
                        {
                            // CellToWorld gives the cell's corner; the half-unit offset up and
                            // right reaches the center of a unit-sized cell.
                            var go = Instantiate(rainMask, tilemap.layoutGrid.CellToWorld(pos) + (Vector3.up + Vector3.right) * 0.5f, Quaternion.identity,tilemap.transform);
                        }
                    }
                }
            }
        }
    }

    void UpdatePoints() {
        // Both lists are rebuilt from scratch each frame, so Rain picks from the latest hits.
        rainHitPoints.Clear();

        // With size 10 and intensity 5, rays start at offsets -5, -3, -1, 1 and 3 before jitter.
        for (int i = 0; i < intensity; i++) {
            RaycastHit2D hit = Physics2D.Raycast(
                transform.position 
                + new Vector3(100f, -(size / 2f) 
                + (size / intensity * i) 
                + Random.Range(-variance, variance), 0f), 
                Vector2.left, 200f, solidObjects);
            // Casts from just off the hit point back along -angle; anything found within 50 units
            // marks the point as sheltered, and it is dropped.
            RaycastHit2D foggedUp = Physics2D.Raycast(
                hit.point + 0.1f * -angle,
                -angle, 50f, solidObjects);


            if (hit && !foggedUp)
            {
                rainHitPoints.Add(hit.point);
            }
        }
        rainHitPointsVertical.Clear();

        for (int i = 0; i < intensity; i++){
            RaycastHit2D hit = Physics2D.Raycast(
                transform.position 
                + new Vector3(-(size / 2f) 
                + (size / intensity * i) 
                + Random.Range(-variance, variance), 100f, 0f), 
                Vector2.down, 200f, solidObjects);
            RaycastHit2D foggedUp = Physics2D.Raycast(
                hit.point + 0.1f * -angle,
                -angle, 50f, solidObjects);
            if (hit && !foggedUp)
            {
                rainHitPointsVertical.Add(hit.point);
            }
        }
    }

    public IEnumerator Rain()
    {
        int count = 0;
        while (true)
        {
            // A list that no ray hit this frame gives no splash of its kind.
            if (rainHitPoints.Count != 0)
            {
                int index = Random.Range(0, rainHitPoints.Count);
                Vector2 pos = rainHitPoints[index % rainHitPoints.Count];
                // Splashes on horizontal hits sit half a unit right and are rotated -90 degrees;
                // vertical ones sit half a unit up.
                GameObject go = Instantiate(splash, pos + Vector2.right * 0.5f,
                    Quaternion.Euler(0f,0f,-90f), transform);
                StartCoroutine(DestroyAfter(go, 1f));

                count++;
            }

            // Each half waits frequency/100 seconds, so a frequency of 5 gives a splash attempt
            // every 0.05 seconds, alternating sides.
            yield return new WaitForSeconds(frequency / 100f);

            if (rainHitPointsVertical.Count != 0)
            {
                int index = Random.Range(0, rainHitPointsVertical.Count);
                Vector2 pos = rainHitPointsVertical[index % rainHitPointsVertical.Count];
                GameObject go = Instantiate(splash, pos + Vector2.up * 0.5f,
                    Quaternion.Euler(0f, 0f, 0f), transform);
                StartCoroutine(DestroyAfter(go, 1f));

                count++;
            }

            

            yield return new WaitForSeconds(frequency / 100f);
        }
    }

    public IEnumerator Lightning()
    {
        while (true)
        {
            // Integer Random.Range excludes its max: the inner call picks 3 to 59 and the outer
            // picks from 2 up to one less than that, so waits are whole seconds from 2 to 58.
            yield return new WaitForSeconds(Random.Range(2, Random.Range(3, 60)));
            lightning.GetComponent<Animator>().SetTrigger("lightning");
        }
    }

    /// <summary>
    /// Destroys obj after time seconds; Rain uses it to give each splash a one-second lifetime.
    /// </summary>
    public IEnumerator DestroyAfter(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }
}
