/*
 * Parses a localized text script into question-and-answer nodes and walks between them by answer
 * number. The constructor loads the file for the saved language and builds a dictionary keyed by
 * three-character script numbers. A "SCRIPT" line opens a node, the lines after it become its
 * text, and a "GOTO" line (next numbers split by '/') or an "END" line (final node) closes it. The
 * first node closed becomes the current node, and GetNextQA then moves through the dictionary
 * using 1-based answers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MidnightQAManager
{
    private string QAFilename;
    private Dictionary<string, QA> QADict;
    private QA curQA;
    /// <summary>
    /// Holds the number of the node being built; it is cleared after each node is closed.
    /// </summary>
    private string curScriptNum = string.Empty;
    /// <summary>
    /// Stays null between nodes, so only lines inside a SCRIPT block are collected.
    /// </summary>
    private List<string> curScript;

    public MidnightQAManager(string QAFileName)
    {
        QAFilename = QAFileName;
        InitializeQADict();
    }

    /// <summary>
    /// answer is 1-based: answer 2 takes nextScriptNum[1]. Values longer than three characters are
    /// cut to the first three, so "012" followed by trailing characters still finds key "012".
    /// Final nodes have a null nextScriptNum, and calling this on them throws.
    /// </summary>
    public QA GetNextQA(int answer)
    {
        string nextScriptNum = curQA.nextScriptNum[answer - 1];
        if (nextScriptNum.Length > 3)
            nextScriptNum = nextScriptNum.Substring(0,3);

        QA next = QADict[nextScriptNum];
        curQA = next;

        return next;
    }


    /// <summary>
    /// Looks up the next node from the given qa without changing curQA; the assignment to qa only
    /// changes the local parameter, so the caller's reference keeps the old node.
    /// </summary>
    public QA GetNextQA(QA qa, int answer)
    {
        string nextScriptNum = qa.nextScriptNum[answer - 1];
        if (nextScriptNum.Length > 3)
            nextScriptNum = nextScriptNum.Substring(0, 3);

        QA next = QADict[nextScriptNum];
        qa = next;

        return next;
    }

    private void InitializeQADict()
    {
        // Check localization
        string localization = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION);
        // A missing saved language falls back to the default folder.
        if (string.IsNullOrEmpty(localization))
            localization = SaveAndLoad.LOCALIZATION_DEFAULT;

        // Load script file based on localization
        string script = ((TextAsset)Resources.Load(ScriptManager.SCRIPT_FILE_LOCATION + localization + "/" + QAFilename)).text;
        // Lines are split on '\n' only, so any '\r' stays at the end of each line and inside the
        // collected text.
        string[] allLines = script.Substring(0, script.Length).Split('\n');

        QADict = new Dictionary<string, QA>();

        foreach (string line in allLines)
        {
            if (line.StartsWith("SCRIPT"))
            {
                curScript = new List<string>();
                // "SCRIPT " is seven characters, so this takes the three characters that follow:
                // "SCRIPT 005" gives "005". A shorter line throws.
                curScriptNum = line.Substring(7, 3);
            }
            else if (line.StartsWith("GOTO"))
            {
                // Everything after "GOTO " is kept; for example "003/007" splits into two targets,
                // one per answer.
                string nextScriptNum = line.Substring(5);
                QA q = new QA(false, curScriptNum, curScript.ToArray(), nextScriptNum.Split('/'));

                // The node closed first, not necessarily the lowest number, becomes the starting
                // node.
                if (QADict.Count == 0)
                    curQA = q;

                // Dictionary.Add throws on a repeated script number, so each number may appear
                // once per file.
                QADict.Add(curScriptNum, q);
                curScriptNum = string.Empty;
                curScript = null;
            }
            else if (line.StartsWith("END"))
            {
                QA q = new QA(true, curScriptNum, curScript.ToArray(), null);

                if (QADict.Count == 0)
                    curQA = q;

                QADict.Add(curScriptNum, q);
                curScriptNum = string.Empty;
                curScript = null;
            }
            else
            {
                // Lines before the first SCRIPT or between END/GOTO and the next SCRIPT are
                // dropped.
                if (curScript != null)
                    curScript.Add(line);
            }
        }
    }

    public QA GetCurQA()
    {
        return curQA;
    }
}

/* QNA Class for Midnight
 * If isFinal is true, this QNA Node should be a final node.
 * string scriptNum = script number of current QA
 * string[] script = who and what did exactly spoken
 * string[] nextScriptNum = next script number to load, length should be 1 or 2.
 */
public class QA
{
    public bool isFinal;
    public string scriptNum;
    public string[] script;
    public string[] nextScriptNum;

    public QA(bool isFinal, string scriptNum, string[] script, string[] nextScriptNum)
    {
        this.isFinal = isFinal;
        this.scriptNum = scriptNum;
        this.script = script;
        this.nextScriptNum = nextScriptNum;
    }
}
