/*
 * Each time this object is enabled, it spawns one text object under the canvas for every entry the
 * manager holds at this index. Each text gets its scaled font size and a screen-relative position,
 * and a coroutine switches it active after its start delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndingInsertion : MonoBehaviour
{
    public EndingInsertionManager manager;
    public Canvas insertionCanvas; 
    public int index;

    /// <summary>
    /// Goes up by one for each text spawned and is never reset here, so it keeps counting across
    /// re-enables.
    /// </summary>
    int count = 0; // the number of current spawned ending insertions

    void OnEnable()
    {
        List<EndingInsertionTextInfo> zoominTextList = manager.GetZoomInText(index);
        foreach (EndingInsertionTextInfo zoomInText in zoominTextList)
        {
            GameObject newZoomInText = Instantiate(manager.zoomInTextPrefab, insertionCanvas.transform);
            newZoomInText.GetComponent<Text>().text = zoomInText.Text;
            // A prefab font size of 20 with a multiplier of 1.5 gives 30. The int cast truncates
            // fractional results, so a multiplier of 0.97 gives 19.
            newZoomInText.GetComponent<Text>().fontSize = (int) (newZoomInText.GetComponent<Text>().fontSize * zoomInText.SizeMultiplier);
            // Unity stops the coroutine if this object is deactivated before the delay ends, and
            // that text then stays as the prefab created it.
            StartCoroutine(EnableGameObject(newZoomInText, zoomInText.StartTime, MidnightEventTrigger.ZOOMIN_START));
            newZoomInText.transform.localPosition = GetRelativePosition(zoomInText.Position);
            count++;
        }
    }

    IEnumerator EnableGameObject(GameObject obj, float time, MidnightEventTrigger trigger)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(true);
    }

    public Vector2 GetRelativePosition(Vector2 originalPos)
    {
        // Reads the position as a fraction of the screen size. For example, (0.25, -0.1) on a
        // 1920×1080 screen gives (480, -108), which becomes the text's localPosition under the
        // canvas.
        float x = originalPos.x * Screen.width;
        float y = originalPos.y * Screen.height;
        return new Vector2(x, y);
    }
}
