/*
 * Shows a colored, animated notification banner on a single canvas that is loaded from Resources
 * on first request and kept across scene loads. DisplayNotification recolors the panel and text by
 * notification type, sets the message, then fires an animator trigger chosen by length.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudCanvas : MonoBehaviour
{
    public Color positiveColor;
    public Color idleColor;
    public Color negativeColor;

    public Image panelImage;
    public Text notificationText;
    public Transform panelParent;
    public Animator panelParentAnim;

    /// <summary>
    /// Set by GetInstance and stays null until its first call.
    /// </summary>
    private static CloudCanvas Instance { get; set; }

    public static CloudCanvas GetInstance()
    {
        if (Instance == null)
        {
            GameObject cloudCanvas = Instantiate(Resources.Load("prefabs/Cloud Canvas", typeof(GameObject))) as GameObject;
            cloudCanvas.name = "Cloud Canvas";
            Instance = cloudCanvas.GetComponent<CloudCanvas>();
            DontDestroyOnLoad(cloudCanvas);
        }

        return Instance;
    }

    public void DisplayNotification(CloudNotificationType type, string context, CloudNotificationLength length = CloudNotificationLength.NORMAL)
    {
        // An empty message is ignored and no banner opens.
        if (context.Equals(string.Empty)) return;

        // Hiding the panel first means it is re-enabled below even if it was already showing.
        panelParent.gameObject.SetActive(false);

        // A type outside these three cases leaves the previous colors in place.
        switch (type)
        {
            case CloudNotificationType.POSITIVE:
                panelImage.color = positiveColor;
                notificationText.color = positiveColor;
                break;
            case CloudNotificationType.IDLE:
                panelImage.color = idleColor;
                notificationText.color = idleColor;
                break;
            case CloudNotificationType.NEGATIVE:
                panelImage.color = negativeColor;
                notificationText.color = negativeColor;
                break;
        }
        notificationText.text = context;

        panelParent.gameObject.SetActive(true);

        if (length == CloudNotificationLength.NORMAL)
        {
            panelParentAnim.SetTrigger("Open");
        }
        else if (length == CloudNotificationLength.LONG)
        {
            panelParentAnim.SetTrigger("Long");
        }
    }
}
