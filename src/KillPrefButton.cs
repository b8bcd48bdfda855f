/*
 * Debug actions. One button wipes all PlayerPrefs. The other makes sure the saved stage list holds
 * an uncleared entry for the first stage, then pushes the list to the cloud through
 * GPGSManager.ForceUpdateCloud.
 */
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class KillPrefButton : MonoBehaviour {

    public void OnKillPrefButtonClicked() {
        PlayerPrefs.DeleteAll();
    }

    public void OnKillCloudButtonClicked()
    {
        List<StageInfo> currentStageInfoList = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY);
        StageInfo firstStageInfo = new StageInfo();
        firstStageInfo.SetIsCleared(false);
        MainMenuManager mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
        firstStageInfo.SetStageName(mainMenuManager.firstStageName);
        string currentTime = SaveAndLoad.GetCurrentTime();
        // The list is saved and the update time is stored only when no entry equals the new one,
        // but the cloud push below runs in both cases with the same timestamp.
        if (!currentStageInfoList.Exists(x => x.Equals(firstStageInfo)))
        {
            currentStageInfoList.Add(firstStageInfo);
            SaveAndLoad.SaveSerialized<List<StageInfo>>(SaveAndLoad.STAGE_INFO_LIST_KEY, currentStageInfoList);
            PlayerPrefs.SetString(SaveAndLoad.LATEST_UPDATE_TIME, currentTime);
        }
        GPGSManager.GetInstance().ForceUpdateCloud(SaveAndLoad.STAGE_INFO_PACKAGE, currentStageInfoList, currentTime);
    }
}
