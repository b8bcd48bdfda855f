/*
 * Types the strings in context into a Text one character at a time, followed by a blinking '|'
 * cursor. A coroutine started in Start appends characters to lastContext and raises
 * contextChanged. Update flips the cursor every blinkingTime seconds and rewrites the Text only
 * when that flag is set. Typing runs twice as fast when the saved localization is English.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class EmailContextText : MonoBehaviour {

    /// <summary>
    /// Holds the text typed so far; it is never cleared, so earlier lines stay on screen.
    /// </summary>
    private string lastContext = string.Empty;
    private Text text;
    private float elapsedTime;
    private bool isCursorOn;
    private bool contextChanged;

    private bool isEnglish;

    public string[] context;
    public float startTime = 1f;
    public float typingGap = 0.05f;
    public float lineGap = 0.25f; // between two lines.
    public float blinkingTime = 0.5f;

    void Start() {
        text = GetComponent<Text>();
        if(SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.LOCALIZATION).Equals(SaveAndLoad.LOCALIZATION_ENG))
        {
            isEnglish = true;
        }
        StartCoroutine(WriteCharByChar());
    }

    void Update() {
        elapsedTime += Time.deltaTime;
        if (elapsedTime > blinkingTime) {
            isCursorOn = !isCursorOn;
            contextChanged = true;
            elapsedTime = 0;
        }

        // 4. 출력 변경 여부에 따라 최종적으로 출력!
        if (contextChanged) {
            if (isCursorOn) {
                // The cursor is added only to the displayed string, never to lastContext.
                text.text = lastContext + '|';
            } else {
                text.text = lastContext;
            }
            contextChanged = false;
        }
    }

    IEnumerator WriteCharByChar() {
        yield return new WaitForSeconds(startTime);

        // 1. 겉 for문, 한 라인당
        foreach (string line in context) {
            // 2. 속 for문, 한 글자씩
            for (int i = 0; i < line.Length; i++) {
                // 3. 출력할 문자를 누적하여 출력 변경을 알림
                lastContext += line[i];
                contextChanged = true;
                if (isEnglish)
                {
                    // English halves the delay per character: 0.05 becomes 0.025 seconds.
                    yield return new WaitForSeconds(typingGap / 2f);
                }
                else
                {
                    yield return new WaitForSeconds(typingGap);
                }
            }
            // A newline closes each line before the lineGap pause.
            lastContext += '\n';
            contextChanged = true;
            yield return new WaitForSeconds(lineGap);
        }
    }
}
