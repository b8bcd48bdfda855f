using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens and closes the home panel and leaves the stage for the main scene.
/// </summary>
public class HomeManager : MonoBehaviour {
	public GameObject HomeCanvas;          // Home Canvas
	public GameObject HomeOverlayPanel;	// Home Overlay Canvas

	private StageManager sm;
	private ScreenTouch st;
	private UICameraManager UICM;

	// Use this for initialization
	void Start () {
		sm = GameObject.Find ("Game Manager").GetComponent<StageManager> ();
		st = GameObject.Find ("Game Manager").GetComponent<ScreenTouch> ();
		UICM = GameObject.Find ("UI Camera").GetComponent<UICameraManager> ();
	}

	public void OnHomeButtonClicked(){
		// Turn the home canvas and its overlay panel on
		if (HomeCanvas.activeInHierarchy == false) {
			HomeCanvas.SetActive (true);
		}
		if (HomeOverlayPanel.activeInHierarchy == false){
			HomeOverlayPanel.SetActive (true);
		}
		// Blur the Background
		UICM.EnableBlur ();
		// Block player from controlling the flow sources
		st.isTouchEnabled = false;
		// Lets StageManager know the home panel is showing while touch input is blocked.
		sm.isHomePanelActive = true;
	}

	public void OnHomeOverlayPanelClicked(){
		// Turn the home canvas and its overlay panel off
		if (HomeCanvas.activeInHierarchy == true) {
			HomeCanvas.SetActive (false);
		}
		if (HomeOverlayPanel.activeInHierarchy == true) {
			HomeOverlayPanel.SetActive (false);
		}
		// Make the background back to normal
		UICM.DisableBlur ();
		// Turn on the movement of the flow sources
		st.isTouchEnabled = true;
		sm.isHomePanelActive = false;
	}
		
	/// <summary>
	/// Disables every exit button it can find so repeated taps cannot start a second scene load.
	/// </summary>
	public void OnHomeOkButtonClicked(){
		if (GameObject.Find ("Goal Panel")) {
			GameObject.Find ("Goal Panel").transform.Find ("Home Button").GetComponent<Button> ().interactable = false;
		}
		if (GameObject.Find ("Next Scene Button")) {
			GameObject.Find ("Next Scene Button").GetComponent<Button> ().interactable = false;
		}
		if (GameObject.Find ("HOME_PANEL_OK_BTN")) {
			GameObject.Find ("HOME_PANEL_OK_BTN").GetComponent<Button> ().interactable = false;
		}
		if (GameObject.Find ("HOME_PANEL_HOME_CANCEL_BTN")) {
			GameObject.Find ("HOME_PANEL_HOME_CANCEL_BTN").GetComponent<Button> ().interactable = false;
		}
		// Stores 0 for the first-time flag so the main scene does not treat this return as a first
		// visit.
		PlayerPrefs.SetInt(SaveAndLoad.FIRST_TIME_OPENING_MAIN_SCENE, 0);
		SceneLoadingCanvas.LoadScene("Main Scene");
	}
}
