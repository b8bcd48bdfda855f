/*
 * Loads a per-language file of hints, one per line, and hands them out in order to the
 * ScriptManager on the Game Manager object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class HintManager : MonoBehaviour {
	public string hintFileName;
	private ScriptManager SM;
	private string[] hints;
	private int curHintNum;

	// Use this for initialization
	void Start () {
		SM = GameObject.Find ("Game Manager").GetComponent<ScriptManager> ();
		string curLanguage = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
		if (curLanguage == null) {
			curLanguage = SaveAndLoad.LOCALIZATION_DEFAULT;
		}
		string hintString = ((TextAsset)Resources.Load (ScriptManager.SCRIPT_FILE_LOCATION + curLanguage + "/" + hintFileName)).text;
		// Removing carriage returns makes CRLF and LF files split the same way, and trimming
		// trailing newlines keeps an empty final entry out of the array.
		hints = hintString.Replace("\r", "").TrimEnd('\n').Split('\n');
	}
	
	public void ShowNextHint(){
		SM.StartDisplayingScript (curHintNum.ToString (), new string[] {hints [curHintNum]}, true, false);
		curHintNum++;
	}
}
