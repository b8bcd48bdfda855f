/*
 * Fills UI Text components from per-language text files of "key value" lines under
 * Resources/UIText/<language>/. A text's key is its object's name, or for objects tagged "STATIC
 * NAMED" their StaticNamedObject key. The language comes from the saved setting, falling back to
 * the default. Awake fills the basic list and any sub list, and keeps the dictionary picked by
 * storeUITextTarget so GetSingleUIText can look keys up later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UITextManager : MonoBehaviour
{
    public static string UI_TEXT_FILE_LOCATION = "UIText/";
    public static string BASIC_UI_TEXT_TAG = "UI TEXT BASIC";
    public static string BASIC_UI_TEXT_FILE_NAME = "Basic_UI_Text";

    public List<TextWrapper> basicUITextList;
    public List<TextWrapper> subUITextList; // UI texts that are exclusive to selected game type(e.g game mode, theme)
    public string subUITextFileName; // File name for non-basic UI texts

    public StoreUITextTarget storeUITextTarget;
    /// <summary>
    /// Stays null when the target is NONE, or SUB with an empty sub list.
    /// </summary>
    private Dictionary<string, string> storedUITextDict;

    private void Awake()
    {
        switch (storeUITextTarget)
        {
            case StoreUITextTarget.NONE:
                ChangeUIText(basicUITextList, BASIC_UI_TEXT_FILE_NAME);
                if (subUITextList.Count > 0)
                {
                    ChangeUIText(subUITextList, subUITextFileName);
                }
                break;
            case StoreUITextTarget.BASIC:
                storedUITextDict = ChangeUIText(basicUITextList, BASIC_UI_TEXT_FILE_NAME);
                if (subUITextList.Count > 0)
                {
                    ChangeUIText(subUITextList, subUITextFileName);
                }
                break;
            case StoreUITextTarget.SUB:
                ChangeUIText(basicUITextList, BASIC_UI_TEXT_FILE_NAME);
                if (subUITextList.Count > 0)
                {
                    // With an empty sub list, SUB stores nothing and GetSingleUIText returns null.
                    storedUITextDict = ChangeUIText(subUITextList, subUITextFileName);
                }
                break;
        }

        // Only BASIC assigns the store here; for SUB it keeps the dictionary set in the switch.
        if (storeUITextTarget == StoreUITextTarget.BASIC)
        {
            storedUITextDict = ChangeUIText(basicUITextList, BASIC_UI_TEXT_FILE_NAME);
        }
        else
        {
            ChangeUIText(basicUITextList, BASIC_UI_TEXT_FILE_NAME);
        }
        if (subUITextList.Count > 0)
        {
            ChangeUIText(subUITextList, subUITextFileName);
        }
    }

    /// <summary>
    /// Returns the whole loaded dictionary, including keys no listed text uses.
    /// </summary>
    public static Dictionary<string, string> ChangeUIText(List<TextWrapper> UITextList, string textFileName)
    {
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
        // Both a missing and an empty saved value fall back to the default language.
        if (string.IsNullOrEmpty(localization))
        {
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;
        }

        // <UI Text Key, Value>
        Dictionary<string, string> textDict = LoadUITextFromFile(localization, textFileName);
        for (int i = 0; i < UITextList.Count; i++)
        {
            TextWrapper curTextWrapper = UITextList[i];
            // A missing key leaves the text empty rather than keeping what the component showed
            // before.
            string text = string.Empty;
            string key = string.Empty;

            if (curTextWrapper.target.tag.Equals("STATIC NAMED"))
            {
                key = curTextWrapper.target.GetComponent<StaticNamedObject>().key;
            }
            else
            {
                key = curTextWrapper.target.name;
            }

            try
            {
                // The indexer throws for an unknown key; it is caught, so one missing entry does
                // not stop the rest of the list.
                text = textDict[key];
            }
            catch (KeyNotFoundException)
            {
                Debug.Log("KeyNotFoundException: Cannot find " + key);
            }

            curTextWrapper.target.text = text;
        }
        
        return textDict;
    }

    private static Dictionary<string, string> LoadUITextFromFile(string localization, string textFileName)
    {
        Dictionary<string, string> textDict = new Dictionary<string, string>();
        // For language "en" and the basic file the path is "UIText/en/Basic_UI_Text";
        // Resources.Load gives null for a missing asset, so reading text then throws.
        string rawText = ((TextAsset)Resources.Load(UI_TEXT_FILE_LOCATION + localization + "/" + textFileName)).text;
        // Trimming trailing line breaks first keeps an empty final line out of the split.
        string[] rawDict = rawText.TrimEnd('\r', '\n').Split('\n');
        for (int t = 0; t < rawDict.Length; t++)
        {
            // The first space splits key from value: "TITLE Hello\nthere" gives key TITLE and a
            // two-line value. A line with no space makes Substring throw, and a repeated key makes
            // Add throw.
            int separatorIndex = rawDict[t].IndexOf(" ");
            textDict.Add(rawDict[t].Substring(0, separatorIndex), rawDict[t].Substring(separatorIndex + 1).Replace("\\n", "\n"));
        }

        return textDict;
    }

    public string GetSingleUIText(string targetKey)
    {
        // Null means nothing was stored, while the empty string below means the key is missing.
        if (storedUITextDict == null) return null;

        string text = string.Empty;
        try
        {
            text = storedUITextDict[targetKey];
        }
        catch (KeyNotFoundException)
        {
            Debug.Log("KeyNotFoundException: Cannot find " + targetKey);
        }

        return text;
    }
}
