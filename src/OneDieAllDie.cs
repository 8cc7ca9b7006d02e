/*
 * Carries a single public boolean flag and no behavior of its own.
 */
using UnityEngine;

public class OneDieAllDie : MonoBehaviour
{
    public bool oneDieAllDie;
}
