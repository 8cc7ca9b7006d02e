// Stand-in for Steamworks.NET's SteamManager component: Initialized once it has woken in a scene;
// it runs the queued Steam callbacks in its Update.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; internal set; }

    void Awake() => Initialized = true;

    void Update() => SteamAPI.RunCallbacks();

    void OnDestroy() => Initialized = false;
}
