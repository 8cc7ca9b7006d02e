/*
 * Controls a group of child fragment bodies that burst apart and then fade away. Start records
 * each child's position and launches them at once. OnFragmentLaunch makes every child dynamic with
 * a random velocity and starts a Despawn coroutine for each, which triggers a despawn animation
 * and destroys the child a second later. ResetFragments puts the children back at their recorded
 * positions as kinematic bodies, and once no children remain Update destroys the launcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FragmentLauncher : MonoBehaviour
{
    public SynthesisState state;
    public enum SynthesisState { forming, destroying };

    [Header("Forming")]
    public float spawnRadius;

    [Header("Destroying")]
    public float xDirectionMax;
    public float xDirectionMin;
    public float yDirectionMax;
    public float yDirectionMin;
    public float speedMax;
    public float speedMin;
    public float gravityScale;
    public float despawnTime;

    private Rigidbody2D rb;
    /// <summary>
    /// Keyed by child Transform, so a fragment added after Start has no entry and ResetFragments
    /// throws when it looks one up.
    /// </summary>
    private Dictionary<Transform, Vector3> startingPos = new Dictionary<Transform, Vector3>();

    private void Start()
    {
        // Each fragment's place before the launch, where ResetFragments puts it back.
        for (int i = 0; i < transform.childCount; i++)
        {
            startingPos[transform.GetChild(i)] = transform.GetChild(i).position;
        }
        OnFragmentLaunch();
    }

    private void Update()
    {
        // Once every child is destroyed the empty launcher removes itself; this happens on the
        // first frame for a launcher with no children.
        if (transform.childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Scatters each child to a random angle at 0.5 to 3 units from the world origin, because it
    /// writes world position; z becomes 0 and velocity and body type are left unchanged.
    /// </summary>
    public void OnReconstruction()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Rigidbody2D fragment = transform.GetChild(i).GetComponent<Rigidbody2D>();

            float randomAngle = Random.Range(0f, 2 * Mathf.PI);
            // A random value of 0.5 gives radius 1.75, and angle π/2 then places the fragment at
            // (0, 1.75).
            fragment.transform.position = Mathf.Lerp(0.5f, 3f, Random.Range(0f, 1f)) * new Vector2(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle));
        }
    }

    /// <summary>
    /// Both states run the same code: every child becomes dynamic with a random velocity, then each
    /// gets its own Despawn coroutine.
    /// </summary>
    public void OnFragmentLaunch()
    {
        if (state == SynthesisState.destroying)
        {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Rigidbody2D fragment = transform.GetChild(i).GetComponent<Rigidbody2D>();

                    fragment.bodyType = RigidbodyType2D.Dynamic;

                    // Random x and y within the set ranges are normalized and scaled by a random
                    // speed between speedMax and speedMin: x 3 and y 4 give (0.6, 0.8), so speed
                    // 10 yields (6, 8). If both come out 0 the velocity is zero.
                    fragment.linearVelocity = (new Vector2(Mathf.Lerp(xDirectionMin, xDirectionMax, Random.value), Mathf.Lerp(yDirectionMin, yDirectionMax, Random.value)).normalized * Mathf.Lerp(speedMax, speedMin, Random.value));
                }

                for (int i = 0; i < transform.childCount; i++)
                {
                    StartCoroutine(Despawn(transform.GetChild(i)));
                }
        }
        else if (state == SynthesisState.forming)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Rigidbody2D fragment = transform.GetChild(i).GetComponent<Rigidbody2D>();

                fragment.bodyType = RigidbodyType2D.Dynamic;

                fragment.linearVelocity = (new Vector2(Mathf.Lerp(xDirectionMin, xDirectionMax, Random.value), Mathf.Lerp(yDirectionMin, yDirectionMax, Random.value)).normalized * Mathf.Lerp(speedMax, speedMin, Random.value));
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                StartCoroutine(Despawn(transform.GetChild(i)));
            }
        }
    }

    /// <summary>
    /// Waits despawnTime with up to 10% jitter either way, so 2 s gives 1.8 to 2.2 s, then triggers
    /// despawn and destroys the fragment one second later. The null checks skip fragments already
    /// destroyed meanwhile, which Unity reports as null.
    /// </summary>
    IEnumerator Despawn(Transform fragment)
    {
        yield return new WaitForSeconds(Random.Range(despawnTime * 0.9f, despawnTime * 1.1f));
        if (fragment != null)
        {
            fragment.GetComponent<Animator>().SetTrigger("despawn");
            yield return new WaitForSeconds(1f);
            if (fragment != null)
            {
                Destroy(fragment.gameObject);
            }
        }
    }

    /// <summary>
    /// Each current child waits a random 0 to 0.5 s before its despawn trigger and is destroyed one
    /// second after that. Running Despawn coroutines are not stopped; whichever reaches a fragment
    /// first destroys it and the other finds null.
    /// </summary>
    public void DespawnImmediately()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            StartCoroutine(DespawnImmediatelyCoroutine(transform.GetChild(i)));
        }
    }

    public IEnumerator DespawnImmediatelyCoroutine(Transform fragment)
    {
        if (fragment != null)
        {
            yield return new WaitForSeconds(Random.Range(0f, 0.5f));
            if (fragment != null)
            {
                fragment.GetComponent<Animator>().SetTrigger("despawn");
            }
            yield return new WaitForSeconds(1f);
            if (fragment != null)
            {
                Destroy(fragment.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns every child to rest as a kinematic body at its recorded position with identity
    /// rotation. gravityScale is applied only here, so the first launch uses each body's own
    /// gravity scale and later launches use this one.
    /// </summary>
    public void ResetFragments()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Rigidbody2D fragment = transform.GetChild(i).GetComponent<Rigidbody2D>();

            fragment.bodyType = RigidbodyType2D.Kinematic;

            fragment.linearVelocity = Vector3.zero;
            fragment.angularVelocity = 0;

            fragment.gravityScale = gravityScale;

            fragment.transform.SetPositionAndRotation(startingPos[fragment.transform], Quaternion.identity);
        }
    }
}
