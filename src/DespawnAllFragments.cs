/*
 * Finds every loaded, active FragmentLauncher and tells each to despawn immediately, skipping
 * entries that come back null.
 */
using UnityEngine;
public class DespawnAllFragments : MonoBehaviour
{
    public void DespawnAllFragmentsForRealNow()
    {
        FragmentLauncher[] fragments = FindObjectsByType<FragmentLauncher>(FindObjectsSortMode.None);
        foreach (FragmentLauncher fragment in fragments)
        {
            if (fragment != null)
            {
                fragment.DespawnImmediately();
            }
        }
    }
}
