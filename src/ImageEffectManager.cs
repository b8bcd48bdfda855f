/*
 * Collects up to five UICameraManager components, the UI camera in slot 0 and the cameras under
 * World1 to World4 in slots 1 to 4, and starts random glitches on those whose flag is set. The
 * same array lets the SFX buttons switch sound effects on every camera it found, and the choice is
 * saved through SaveAndLoad.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ImageEffectManager : MonoBehaviour {
	/// <summary>
	/// These four parallel arrays share the slot layout of UICM, so index i sets up the camera in
	/// slot i.
	/// </summary>
	public bool[] doRandomGlitch = new bool[5];
	public float[] glitchIntensity = new float[5];
	public float[] glitchActiveTime = new float[5];
	public float[] glitchWaitTime = new float[5];
	public UICameraManager[] UICM = new UICameraManager[5];

	// Use this for initialization
	void Start () {
		if (GameObject.Find ("UI Camera") != null) {
			UICM [0] = GameObject.Find ("UI Camera").GetComponent<UICameraManager> ();
		}
		if (GameObject.Find ("World1") != null && GameObject.Find ("World1").transform.Find("Camera")!=null) {
			UICM [1] = GameObject.Find ("World1").transform.Find ("Camera").GetComponent<UICameraManager> ();
		}
		if (GameObject.Find ("World2") != null && GameObject.Find ("World2").transform.Find("Camera")!=null) {
			UICM [2] = GameObject.Find ("World2").transform.Find ("Camera").GetComponent<UICameraManager> ();
		}
		if (GameObject.Find ("World3") != null && GameObject.Find ("World3").transform.Find("Camera")!=null) {
			UICM [3] = GameObject.Find ("World3").transform.Find ("Camera").GetComponent<UICameraManager> ();
		}
		if (GameObject.Find ("World4") != null && GameObject.Find ("World4").transform.Find("Camera")!=null) {
			UICM [4] = GameObject.Find ("World4").transform.Find ("Camera").GetComponent<UICameraManager> ();
		}
		StartRandomGlitchOnAllUICM ();
	}

	public void StartRandomGlitchOnAllUICM(){
		for (int i = 0; i < 5; i ++) {
			// A slot whose camera was not found stays null and is skipped, even if its glitch flag
			// is set.
			if (doRandomGlitch [i] && UICM [i] != null) {
				UICM [i].RandomlyActivateGlitch (glitchIntensity[i], glitchActiveTime[i], glitchWaitTime[i]);
			}
		}
	}

	public void OnSFXOnButtonClicked(){
		SaveAndLoad.SaveSerialized<string> (SaveAndLoad.ENABLE_SFX, "true");
		foreach(UICameraManager manager in UICM){
			if (manager != null) {
				manager.EnableAllSFXs ();
			}
		}
		// The On button gets DisableSFXButton and the Off button gets EnableSFXButton.
		// OnSFXOffButtonClicked does the reverse.
		GameObject.Find ("SFX On Button").GetComponent<SFXButton> ().DisableSFXButton ();
		GameObject.Find ("SFX Off Button").GetComponent<SFXButton> ().EnableSFXButton ();
	}

	public void OnSFXOffButtonClicked(){
		SaveAndLoad.SaveSerialized<string> (SaveAndLoad.ENABLE_SFX, "false");
		foreach(UICameraManager manager in UICM){
			if (manager != null) {
				manager.DisableAllSFXs ();
			}
		}
		GameObject.Find ("SFX On Button").GetComponent<SFXButton> ().EnableSFXButton ();
		GameObject.Find ("SFX Off Button").GetComponent<SFXButton> ().DisableSFXButton ();
	}
}
