using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Returns the leaderboard panel from the online leaderboard to its scoreboard.
/// </summary>
public class ScoreboardButton : MonoBehaviour, IPointerClickHandler
{
    public LeaderboardPanel leaderboardPanel;
    public bool isInteractive;

    public void SetInteractive(bool interactive)
    {
        isInteractive = interactive;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isInteractive)
        {
            OnButtonClicked();
        }
    }

    public void OnButtonClicked()
    {
        leaderboardPanel.mainMenuManager.PlayUINegativeSound();
        leaderboardPanel.ShowScoreboard();
    }
}
