/*
 * Counts runs in the "test" PlayerPrefs key: prints the stored value and increments it, or starts
 * it at 0.
 */
using UnityEngine;

public class PlayerprefTest : MonoBehaviour {
    void Start () {
        if(PlayerPrefs.HasKey("test")) {
            print(PlayerPrefs.GetInt("test"));
            PlayerPrefs.SetInt("test", PlayerPrefs.GetInt("test") + 1);
        } else {
            PlayerPrefs.SetInt("test", 0);
        }
	}

	void Update () {
	
	}
}
