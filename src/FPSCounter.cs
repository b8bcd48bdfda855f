/*
 * Samples the frame rate once per second. Unless a frame-drop alert was already saved, it averages
 * the last fpsArrSize samples and shows a one-time negative notification when the average falls
 * below fpsStandard. Start keeps the first useful instance alive across scene loads through the
 * static obj and destroys later copies or a copy with nothing to do. Once the alert fires, it is
 * saved in PlayerPrefs, and the coroutine stops unless the counter text is displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FPSCounter : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance that survives Start; any later instance finds it non-null and
    /// destroys itself.
    /// </summary>
    public static GameObject obj;
    public Text counterText;
    public bool displayText;
    public int fpsArrSize = 20;
    public int fpsStandard = 20;
    public bool isLastStage;

    private bool alertDisplayed;
    private float frequency = 1f;
    private int index;
    private int[] fpsArr;

    void Start()
    {
        // Saved as 1 by AverageFPS, so after one alert new instances with the text hidden are
        // destroyed at once.
        alertDisplayed = PlayerPrefs.GetInt(SaveAndLoad.FRAME_DROP_ALERT, 0) == 1;
        if(obj == null) {
            if(!alertDisplayed || displayText)
            {
                obj = gameObject;
                DontDestroyOnLoad(gameObject);
                counterText.gameObject.SetActive(displayText);
                fpsArr = new int[fpsArrSize];
                StartCoroutine(CountFPS());
                return;
            }
        }
        Destroy(gameObject);
    }

    IEnumerator CountFPS()
    {
        while (true)
        {
            if(alertDisplayed && !displayText) break;
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            // Frames divided by real elapsed time: 58 frames in 1.02 seconds round to 57.
            int fps = Mathf.RoundToInt(frameCount / timeSpan);

            // Display it
            if (displayText)
            {
                counterText.text = fps.ToString();
            }
            // On the last stage samples are not recorded, but the text still updates.
            if (!alertDisplayed && !isLastStage)
            {
                fpsArr[index] = fps;
                // Circular index; the average runs each time the last slot has been written, so
                // only over a full array.
                if(index == fpsArrSize - 1) AverageFPS(fpsArr);
                index = index < fpsArrSize - 1 ? index+1 : 0;
            }
        }
    }

    void AverageFPS(int[] fpsArr)
    {
        int sumTotal = 0;
        for(int i=0; i < fpsArrSize; i++)
        {
            sumTotal = sumTotal + fpsArr[i];
        }
        
        // Compares totals instead of means: 20 samples against a standard of 20 alert when the sum
        // is below 400, that is when the mean is under 20.
        if(fpsStandard * fpsArrSize > sumTotal)
        {
            PlayerPrefs.SetInt(SaveAndLoad.FRAME_DROP_ALERT, 1);
            alertDisplayed = true;
            CloudCanvas.GetInstance().DisplayNotification(CloudNotificationType.NEGATIVE, CloudNotification.GetInstance().GetNotiString("FRAME_DROP"), CloudNotificationLength.LONG);
        }
    }
}
