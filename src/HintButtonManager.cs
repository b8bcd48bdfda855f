using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the hint count, the two-minute refill timer and the hint overlay for one stage; expects
/// StageManager, ScreenTouch and GoalManager on the same object.
/// </summary>
public class HintButtonManager : MonoBehaviour {
	private StageManager sm;
	private GoalManager gm;
	private ScreenTouch st;
	private UICameraManager UICM;
	private HintCanvas hintCanvas;            // Canvas of all texts in the hintOverlayPanel itself
	private Transform topViewport;            // Viewport that shows the top view
	private Transform leftViewport;           // Viewport that shows the left view
	private Transform frontViewport;          // Viewport that shows the front view
	private AudioSource UIOpenASRC;           // Audio Source played when UI is opened
	private AudioSource UIDoneASRC;           // Audio Source played when UI is closed

	/// <summary>
	/// At 120 seconds a stage needs six minutes to fill all three slots, counting from the last
	/// checkpoint reset.
	/// </summary>
	public static float HINT_ACQUIRING_TIME = 120f;     // Interval to get a new hint
	public static int HINT_NUM_LIMIT = 3;               // Maximum number of hint that can be stored

	public GameObject hintOverlayPanel;		// Overlay panel for the hint canvas that can block player from operating the main screen
	public bool isHintAvailable = true;             // Set this to false when the stage does not need any assistance
	public Color hintColor;				// Color of the highlighted intersections
	/// <summary>
	/// Cleared per viewport once a hint is spent there, so each view takes at most one hint.
	/// </summary>
	private bool[] hintAvailableOnViewport = new bool[] { true, true, true };	// Hint only available if the viewport is not solved yet
	/// <summary>
	/// Only the first goal reached on each view restarts the timer; later repeats are ignored.
	/// </summary>
	private bool[] singleGoalAchievedEver = new bool[3];
	private Animator hintButtonAnim;	// Animator of the hint button itself
	private bool isHintPanelOpened;

	private bool isTimerGoing = true;
	[HideInInspector]
	public float hintCheckpoint;		// Timepoint when the last hint is acquired
	private int hintNum;			// Player's current number of hint
	private int usedHintNum;		// Player's number of already used hint

	// Use this for initialization
	void Start () {
		sm = GetComponent<StageManager> ();
		st = GetComponent<ScreenTouch> ();
		gm = GetComponent<GoalManager> ();
		UICM = GameObject.Find ("UI Camera").GetComponent<UICameraManager> ();
		if (GameObject.Find ("UI Open ASRC")) {
			UIOpenASRC = GameObject.Find ("UI Open ASRC").GetComponent<AudioSource> ();
		}
		if (GameObject.Find ("UI Done ASRC")) {
			UIDoneASRC = GameObject.Find ("UI Done ASRC").GetComponent<AudioSource> ();
		}
		if (GameObject.Find ("Canvas Group").transform.Find ("Hint Canvas")) {
			hintCanvas = GameObject.Find ("Canvas Group").transform.Find ("Hint Canvas").GetComponent<HintCanvas> ();
		}
		// Must run before the first Update, because IncreaseHintNum writes to the canvas this sets
		// up.
		if (hintCanvas != null) {
			InitializeHintCanvas ();
		}
		hintOverlayPanel = GameObject.Find ("Overlay Canvas").transform.Find ("Hint Overlay Panel").gameObject;
		topViewport = GameObject.Find ("World2").transform.Find ("Hint Parent");
		leftViewport = GameObject.Find ("World3").transform.Find ("Hint Parent");
		frontViewport = GameObject.Find ("World4").transform.Find ("Hint Parent");
		GameObject hintButton = GameObject.Find ("Hint Button");
		if (hintButton != null) {
			Button b = hintButton.GetComponent<Button>();
			// when clicked, add sound (if audio source exists) and do the job
			if (UIOpenASRC != null) {
				b.onClick.AddListener (UIOpenASRC.Play);
			}
			b.onClick.AddListener (OnHintButtonClicked);
			hintButtonAnim = hintButton.GetComponent<Animator> ();
		}
		ResetHintCheckpoint ();
	}

	// Update is called once per frame
	void Update () {
		// Gains at most one hint per frame; the checkpoint reset below restarts the full interval,
		// so extra elapsed time is not carried over.
		if (isHintAvailable && hintNum < HINT_NUM_LIMIT){        // when hint not reaching the limit
			if (GetLeftTime () <= 0f){
				IncreaseHintNum(); // Hint gain
				ResetHintCheckpoint();
			}
			// isTimerGoing is never set back to true here, so once the limit is hit it stays false
			// even after hints are spent.
			if (hintNum >= HINT_NUM_LIMIT && isTimerGoing) {
				isTimerGoing = false;
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && isHintPanelOpened) {
			OnHintOverlayPanelClicked();
		}
	}

	public void OnHintButtonClicked(){
		// Turn the hint canvas on
		if (!hintCanvas.gameObject.activeInHierarchy){
			hintCanvas.gameObject.SetActive(true);
		}
		// Turn the overlay panel on
		if (!hintOverlayPanel.activeInHierarchy){
			hintOverlayPanel.SetActive(true);
		}
		// Make the background blur
		UICM.EnableBlur();
		// Disable touch of the intersections of the stage
		st.isTouchEnabled = false;
		// Disable open home panel
		sm.canOpenHomePanel = false;
		isHintPanelOpened = true;
	}

	public void OnHintOverlayPanelClicked(){
		// Turn the hint canvas off
		if (hintCanvas.gameObject.activeInHierarchy){
			hintCanvas.gameObject.SetActive(false);
		}
		// Turn the overlay panel off
		if (hintOverlayPanel.activeInHierarchy){
			hintOverlayPanel.SetActive(false);
		}
		// Make the background unblurred
		UICM.DisableBlur();
		// Enable touch of the intersections of the stage
		st.isTouchEnabled = true;
		// Enable open home panel
		sm.canOpenHomePanel = true;
		isHintPanelOpened = false;
	}

	/// <summary>
	/// With hints disabled the checkpoint is left unchanged, so GetLeftTime keeps counting down
	/// from the old value.
	/// </summary>
	public void ResetHintCheckpoint(){
		if (isHintAvailable){
			hintCheckpoint = Time.time;
		}
	}

	public int GetLeftHintNum(){
		// hintNum only grows and is capped at HINT_NUM_LIMIT, so with at most three uses this
		// stays between 0 and 3.
		return hintNum - usedHintNum;
	}

	public float GetLeftTime(){
		// Negative once the interval has passed; Update treats zero or below as the moment to
		// grant a hint.
		return HINT_ACQUIRING_TIME - (Time.time - hintCheckpoint);
	}

	public bool GetIsTimerGoing(){
		return isTimerGoing;
	}

	// Return an array of boolean that indicates whether the hint is available for each viewport
	// The hint is available if a goal is not achieved on the viewport
	public bool[] GetHintBtnInteractable(){
		bool[] isGoalAchieved = gm.GetResultArray ();
		bool[] ret = new bool[3];
		// A view is offered only while its goal is unmet and no hint has been used on it.
		ret [0] = (isGoalAchieved [0] || !hintAvailableOnViewport [0]) ? false : true;
		ret [1] = (isGoalAchieved [1] || !hintAvailableOnViewport [1]) ? false : true;
		ret [2] = (isGoalAchieved [2] || !hintAvailableOnViewport [2]) ? false : true;
		return ret;
	}

	public void UseHint(int viewport){
		// Closes the panel first so touch and the home panel are enabled again before the solution
		// is shown.
		OnHintOverlayPanelClicked ();
		if (UIDoneASRC != null) {
			UIDoneASRC.Play ();
		}
		// Viewport 0 is top, 1 is left, 2 is front; any other value changes no view but still
		// counts as a used hint.
		switch (viewport) {
		case 0:
			hintAvailableOnViewport [0] = false;
			break;
		case 1:
			hintAvailableOnViewport [1] = false;
			break;
		case 2:
			hintAvailableOnViewport [2] = false;
			break;
		}
		switch (viewport) {
		case 0:
			gm.GoalICCArray [0].ShowAllIC (topViewport, hintColor);
			break;
		case 1:
			gm.GoalICCArray [1].ShowAllIC (leftViewport, hintColor);
			break;
		case 2:
			gm.GoalICCArray [2].ShowAllIC (frontViewport, hintColor);
			break;
		}
		usedHintNum ++;
		// The OK button stays active only while unspent hints remain and hints are still allowed.
		hintCanvas.UpdateHintPanelOKBtnStatus (!((GetLeftHintNum () <= 0) || (!isHintAvailable)));

		// After three uses no further hints are gained or their timer reset, because Update and
		// ResetHintCheckpoint both check this flag.
		if (usedHintNum >= HINT_NUM_LIMIT) {
			isHintAvailable = false;
		}
	}

	public void SingleGoalAchieved(int viewport){
		if (!singleGoalAchievedEver [viewport]) {
			singleGoalAchievedEver [viewport] = true;
			ResetHintCheckpoint ();
		}
	}

	void InitializeHintCanvas(){
		hintCanvas.hbm = this;
		hintCanvas.StoreTranslatedText ();
		hintCanvas.UpdateHintPanelOKBtnStatus (!((GetLeftHintNum () <= 0) || (!isHintAvailable)));
	}

	void IncreaseHintNum(){
		if (hintButtonAnim != null) {
			hintButtonAnim.SetTrigger ("Updated");
		}
		hintNum ++;
		if (hintCanvas != null) {
			hintCanvas.UpdateLeftHintNum (GetLeftHintNum ());
			hintCanvas.UpdateHintPanelOKBtnStatus (isHintAvailable);
		}
	}
}
