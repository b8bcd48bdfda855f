/*
 * Toggles a debug panel: if it is showing, it is hidden; otherwise it is filled with saved
 * progress flags and one entry per saved stage, then shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogButton : MonoBehaviour
{
    public GameObject targetPanel;
    public Text targetText;

    public void OnLogButtonClicked() {
        if (targetPanel.activeInHierarchy){
            targetPanel.SetActive(false);
        } else {
            string info = string.Empty;
            // "None" and 0 appear when the keys were never saved.
            info += "Latest played stage: " + PlayerPrefs.GetString(SaveAndLoad.LATEST_PLAYED_STAGE, "None") + "\n";
            info += "Is All Cleared: " + PlayerPrefs.GetInt(SaveAndLoad.IS_ALL_CLEARED, 0) + "\n";
            info += "Ending Played: " + PlayerPrefs.GetInt(SaveAndLoad.ENDING_PLAYED, 0) + "\n";

            List<StageInfo> stageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
            // Each entry is name / cleared / clear time <first clear time>, then used / total
            // <first used>, with times cut down to whole seconds.
            foreach(StageInfo stageInfo in stageInfoList) {
                info += stageInfo.GetStageName();
                info += " / " + stageInfo.GetIsCleared();
                info += " / " + (int)stageInfo.GetClearTime();
                info += " <" + (int)stageInfo.GetFirstClearTime() + "> ";
                info += "\n" + stageInfo.GetUsedItemNum();
                info += " / " + stageInfo.GetTotalItemNum();
                info += " <" + stageInfo.GetFirstUsedItemNum() + "> ";
                info += "\n";
            }
            targetText.text = info;
            
            targetPanel.SetActive(true);
        }
    }
}
