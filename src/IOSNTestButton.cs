/*
 * Exposes two public button handlers with empty bodies.
 */
using UnityEngine;

public class IOSNTestButton : MonoBehaviour {

    public void TryFetchSavedGames()
    {
    }

    public void TryResetKeyValueStore()
    {
    }
}
