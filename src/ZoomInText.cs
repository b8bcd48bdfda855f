using UnityEngine;

public class ZoomInText : MonoBehaviour {
    private MidnightManager midnightManger;

    void Start(){
        if (GameObject.Find("Midnight Manager"))
        {
            midnightManger = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
        }
    }
	/// <summary>
	/// The manager is told before the text goes; without a manager the text is still destroyed.
	/// </summary>
	public void DestroyIt()
	{
        if (midnightManger != null)
        {
            midnightManger.OnZoomInTextDestroyed();
        }
		Destroy(gameObject);
	}
}
