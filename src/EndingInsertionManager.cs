/*
 * At Start, loads one list of timed insertion texts for each file name, and hands each list out by
 * its position in fileNameList. Each localized text resource is split into lines, and each line is
 * split into slash-separated fields that become an EndingInsertionTextInfo. The language folder
 * comes from the saved localization setting, or from the default when none is saved.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


public class EndingInsertionManager : MonoBehaviour
{
    public List<string> fileNameList;
    public GameObject zoomInTextPrefab;
    /// <summary>
    /// Kept in the same order as fileNameList. It is null until Start runs, so calling
    /// GetZoomInText earlier throws.
    /// </summary>
    private List<List<EndingInsertionTextInfo>> endingInsertionTextList;

    void Start()
    {
        endingInsertionTextList = new List<List<EndingInsertionTextInfo>>();
        foreach (string fileName in fileNameList)
            endingInsertionTextList.Add(LoadEndingInsertionText(fileName));
    }

    public List<EndingInsertionTextInfo> GetZoomInText(int index)
    {
        // An index outside the range of fileNameList throws.
        return endingInsertionTextList[index];
    }

    private List<EndingInsertionTextInfo> LoadEndingInsertionText(string fileName)
    {
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
        if (localization == null)
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;
        // The path is the script folder, then the language, then '/', then the file name. If the
        // resource is missing, the cast yields null and reading .text throws.
        string textAssetData = ((TextAsset)Resources.Load(ScriptManager.SCRIPT_FILE_LOCATION + localization + "/" + fileName)).text;
        // Every resulting line, including an empty one left by a trailing newline, must hold all
        // five fields, or parsing throws.
        string[] data = textAssetData.Substring(0, textAssetData.Length ).Split('\n');

        List<EndingInsertionTextInfo> newEndingInsertionTextList = new List<EndingInsertionTextInfo>();
        foreach (string line in data)
        {
            // Fields are startTime/x/y/text/multiplier, for example "2.5/0.25/-0.1/Hello/1.5". The
            // text cannot contain '/'. Numbers are read with a '.' decimal point whatever the culture.
            string[] element = line.Split('/');
            EndingInsertionTextInfo zoomInText = new EndingInsertionTextInfo(float.Parse(element[0], CultureInfo.InvariantCulture), float.Parse(element[1], CultureInfo.InvariantCulture), float.Parse(element[2], CultureInfo.InvariantCulture), element[3], float.Parse(element[4], CultureInfo.InvariantCulture));
            newEndingInsertionTextList.Add(zoomInText);
        }
        return newEndingInsertionTextList;
    }
}

/// <summary>
/// Holds one insertion text with read-only properties. EndingInsertion reads its position as a
/// fraction of the screen size.
/// </summary>
public class EndingInsertionTextInfo
{
    public EndingInsertionTextInfo(float startTime, float x, float y, string text, float multiplier)
    {
        Text = text;
        Position = new Vector2(x, y);
        StartTime = startTime;
        SizeMultiplier = multiplier;
    }

    public string Text { get; private set; }
    public float StartTime { get; private set; }
    public Vector2 Position { get; private set; }
    public float SizeMultiplier { get; private set; }
}
