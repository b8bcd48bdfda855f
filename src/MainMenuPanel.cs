/*
 * Base for main-menu panels: OpenMainPanel starts the subclass's closing coroutine, which in
 * LeaderboardPanel animates the close and brings back mainPanel.
 */
using System.Collections;
using UnityEngine;

public abstract class MainMenuPanel : MonoBehaviour
{
    public MainPanel mainPanel;
    public float openMainDelay = 1f;

    public abstract IEnumerator OpenMainPanelCoroutine();

    public void OpenMainPanel()
    {
        StartCoroutine(OpenMainPanelCoroutine());
    }
}
