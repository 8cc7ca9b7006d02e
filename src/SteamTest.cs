using UnityEngine;

public class SteamTest : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Steamworks calls need the Steam client running and SteamManager initialized, so this
        // logs only then.
        if (SteamManager.Initialized)
        {
            Debug.Log(Steamworks.SteamFriends.GetPersonaName());
        }
    }
}
