using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One stage on the scoreboard: coloured by whether it is cleared, and a tap opens its score panel
/// with the score text.
/// </summary>
public class StageScoreButton : MonoBehaviour, IPointerClickHandler
{
    public int stageNum;
    public LeaderboardPanel leaderboardPanel;
    public Image image;
    public Color clearedColor;
    public Color notClearedColor;
    public GameObject scorePanel;
    public Text scoreText;
    public bool isInteractive = true;

    private string scoreString;

    public void SetScoreButtonStatus(bool cleared, string text)
    {
        image.color = cleared ? clearedColor : notClearedColor;
        scoreString = text;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isInteractive)
        {
            return;
        }

        // Only one score panel is open at a time; LeaderboardPanel.ClosePanels closes this one.
        if (leaderboardPanel.curScoreButton != null && leaderboardPanel.curScoreButton != this)
        {
            leaderboardPanel.curScoreButton.CloseScorePanel();
        }

        leaderboardPanel.mainMenuManager.PlayUISelectionSound();
        scoreText.text = scoreString;
        scorePanel.SetActive(true);
        leaderboardPanel.curScoreButton = this;
    }

    public void CloseScorePanel()
    {
        scorePanel.SetActive(false);
    }
}
