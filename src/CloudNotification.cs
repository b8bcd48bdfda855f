/*
 * Serves localized notification strings by key from a Resources text file, through a singleton
 * created on first access and kept across scenes. The saved localization, or the default when none
 * is stored, picks the file; ChangeLocalization rebuilds the table later.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudNotification : MonoBehaviour
{
    private Dictionary<string, string> dict;
    public static string CLOUD_NOTI_FILE_NAME = "Cloud_Noti";

    private static CloudNotification Instance { set; get; }
    public static CloudNotification GetInstance()
    {
        if (Instance == null)
        {
            GameObject notificationObject = new GameObject("Cloud Notification");
            DontDestroyOnLoad(notificationObject);
            notificationObject.AddComponent<CloudNotification>();

            Instance = notificationObject.GetComponent<CloudNotification>();

            string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
            if (string.IsNullOrEmpty(localization))
            {
                localization = SaveAndLoad.LOCALIZATION_DEFAULT;
            }
            Instance.ChangeLocalization(localization);
        }
        return Instance;
    }

    public void ChangeLocalization(string localization)
    {
        string rawText = ((TextAsset)Resources.Load(UITextManager.UI_TEXT_FILE_LOCATION + localization + "/" + CLOUD_NOTI_FILE_NAME)).text;
        // Trailing carriage returns and newlines are trimmed so the last line does not yield an
        // empty entry.
        string[] rawDict = rawText.TrimEnd('\r', '\n').Split('\n');

        dict = new Dictionary<string, string>();
        for (int t = 0; t < rawDict.Length; t++)
        {
            // Each line splits at its first space: "greeting Hello there" gives key "greeting" and
            // value "Hello there", and a literal backslash-n in the value becomes a newline.
            int separatorIndex = rawDict[t].IndexOf(" ");

            string key = rawDict[t].Substring(0, separatorIndex);
            string value = rawDict[t].Substring(separatorIndex + 1).Replace("\\n", "\n");
            dict.Add(key, value);
        }
    }

    public string GetNotiString(string key)
    {
        // An unknown key, or a lookup before any table is loaded, returns an empty string.
        if(dict != null && dict.ContainsKey(key))
        {
            return dict[key];
        }

        return string.Empty;
    }
}
