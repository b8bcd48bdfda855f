/*
 * Destroys its own object on request, first calling OnZoomInTextDestroyed when a "Midnight
 * Manager" object was found at start.
 */
using UnityEngine;

public class ZoomInText : MonoBehaviour {
    private MidnightManager midnightManager;

    void Start(){
        if (GameObject.Find("Midnight Manager"))
        {
            midnightManager = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
        }
    }
	public void DestroyIt()
	{
        if (midnightManager != null)
        {
            midnightManager.OnZoomInTextDestroyed();
        }
		Destroy(gameObject);
	}
}
