/*
 * Builds the two leaderboard scroll views, first play and best play, plus the local player's
 * summary row for each. UpdateLboardScrollview collects the user ids of a score set and asks
 * GPGSManager for their profiles. OnUsersLoaded then clears the matching content, orders the
 * scores by rank, creates one PlayerRankPanel per score and fills in the player's own row.
 * oneScrollviewUpdated is reset on enable and tracks finished views, so InnerLeaderboardButton is
 * notified only after the second one. UpdateMyScore, called from LeaderboardPanel, stores
 * totalItemNum, which every row uses as its denominator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class InnerLeaderboardPanel : MonoBehaviour
{
    /// <summary>
    /// Fully transparent, so the unselected tab shows no background.
    /// </summary>
    private Color idleImageColor = new Color(0f,0f,0f,0f);
    public Button fpButton;
    public Button bpButton;
    public Color selectedImageColor;
    public Color selectedTextColor;
    public Color idleTextColor;
    public Image fpButtonImage;
    public Image bpButtonImage;
    public Text fpButtonText;
    public Text bpButtonText;
    private int totalItemNum;
    /// <summary>
    /// Rows whose used item count falls below this value are marked with SetAsUnusualData.
    /// </summary>
    public static int MIN_USED_ITEM_NUM = 470;
    public GameObject playerRankPanelPrefab;
    public GameObject fpPanel;
    public GameObject bpPanel;
    public Transform fpContent;
    public Transform bpContent;
    /// <summary>
    /// Becomes true after the first of the two OnUsersLoaded calls and false again after the
    /// second.
    /// </summary>
    private bool oneScrollviewUpdated;
    public Text fpMyRank;
    public Text fpMyUsedItemNum;
    public Text fpMyClearTime;
    public Text bpMyRank;
    public Text bpMyUsedItemNum;
    public Text bpMyClearTime;
    public GameObject fpMyInnerPanel;
    public GameObject bpMyInnerPanel;
    public GameObject fpGPGSWarningText;
    public GameObject bpGPGSWarningText;
    public GameObject fpIOSNWarningText;
    public GameObject bpIOSNWarningText;
    public InnerLeaderboardButton innerLboardButton;

    private void OnEnable() {
        oneScrollviewUpdated = false;
    }

    /// <summary>
    /// clearTime is in seconds and is shown without hours; for example, 3725.8 becomes 62m 5s. Each
    /// call overwrites totalItemNum, and LeaderboardPanel passes the same total for both types.
    /// </summary>
    public void UpdateMyScore(LeaderboardType type, int usedItemNum, int totalItemNum, float clearTime) {
        if (type == LeaderboardType.FIRST_PLAY)
        {
            fpMyUsedItemNum.text = usedItemNum + " / " + totalItemNum;
            fpMyClearTime.text = (int)clearTime / 60 + "m " + (int)clearTime % 60 + "s";
        }
        else {
            bpMyUsedItemNum.text = usedItemNum + " / " + totalItemNum;
            bpMyClearTime.text = (int)clearTime / 60 + "m " + (int)clearTime % 60 + "s";
        }
        this.totalItemNum = totalItemNum;
    }

    /// <summary>
    /// Takes an int and compares it with the enum's value; any value other than FIRST_PLAY selects
    /// best play. The selected tab's button is made non-interactable so it cannot be pressed again.
    /// </summary>
    public void OnModeButtonClicked(int type)
    {
        if (type == (int)LeaderboardType.FIRST_PLAY)
        {
            fpButton.interactable = false; fpButtonImage.color = selectedImageColor; fpButtonText.color = selectedTextColor;
            bpButton.interactable = true; bpButtonImage.color = idleImageColor; bpButtonText.color = idleTextColor;
            fpPanel.SetActive(true); bpPanel.SetActive(false);
        }
        else {
            fpButton.interactable = true; fpButtonImage.color = idleImageColor; fpButtonText.color = idleTextColor;
            bpButton.interactable = false; bpButtonImage.color = selectedImageColor; bpButtonText.color = selectedTextColor;
            fpPanel.SetActive(false); bpPanel.SetActive(true);
        }
    }

    /// <summary>
    /// type and data are handed through to the asynchronous profile load so that OnUsersLoaded
    /// knows which view to fill.
    /// </summary>
    public void UpdateLboardScrollview(LeaderboardType type, LeaderboardScoreData data) {
        List<string> userIds = new List<string>();
        foreach (IScore scoreData in data.Scores)
        {
            userIds.Add(scoreData.userID);
        }
        GPGSManager.GetInstance().LoadUsers(type, data, userIds, OnUsersLoaded);
    }

    public void OnUsersLoaded(LeaderboardType type, LeaderboardScoreData data, IUserProfile[] profiles)
    {
        Transform content;
        GameObject myInnerPanel, gpgsWarningText;
        Text myRank, myUsedItemNum, myClearTime;

        if (type == LeaderboardType.FIRST_PLAY) {
            content = fpContent; myInnerPanel = fpMyInnerPanel; gpgsWarningText = fpGPGSWarningText;
            myUsedItemNum = this.fpMyUsedItemNum; myClearTime = this.fpMyClearTime; myRank = this.fpMyRank;
        }
        else {
            content = bpContent; myInnerPanel = bpMyInnerPanel; gpgsWarningText = bpGPGSWarningText;
            myUsedItemNum = this.bpMyUsedItemNum; myClearTime = this.bpMyClearTime; myRank = this.bpMyRank;
        }

        //* Destroy existing leaderboard items
        int numChildren = content.childCount;
        // References are gathered first and destroyed in a second pass, so the loop indices always
        // refer to the original children.
        if (numChildren != 0) {
            GameObject[] children = new GameObject[numChildren];
            for (int i = 0; i < numChildren; i++)   { children[i] = content.GetChild(i).gameObject; }
            for (int i = 0; i < numChildren; i++)   { Destroy(children[i]); }
        }

        //* Sorting the score list (data.Scores)
        IScore[] scores = new IScore[data.Scores.Length];

        foreach (IScore score in data.Scores)
        {
            // Places each entry by its 1-based rank; tied entries share a rank, so a taken slot
            // passes the entry on to the next free one.
            int slot = score.rank - 1;
            while (scores[slot] != null) slot++;
            scores[slot] = score;
        }
        //* Showing the sorted score list
        foreach (IScore score in scores) {
            // The score value packs two numbers as usedItemNum * (MAX_CLEAR_TIME + 1) + clearTime.
            // With M = MAX_CLEAR_TIME + 1, a value of 475*M + 3725 unpacks to 475 items and 3725
            // seconds.
            int usedItemNum = (int)score.value / (GPGSManager.MAX_CLEAR_TIME + 1);
            int clearTime = (int)score.value % (GPGSManager.MAX_CLEAR_TIME + 1);

            // Parented to content in sorted order, so the rows appear in rank order.
            PlayerRankPanel playerRankPanel = Instantiate(playerRankPanelPrefab, content).GetComponent<PlayerRankPanel>();
            playerRankPanel.rank.text = score.rank.ToString();
            playerRankPanel.usedItemNum.text = usedItemNum + " / " + totalItemNum;
            // Clear time is shown with hours here; for example, 3725 becomes 1h 2m 5s.
            playerRankPanel.clearTime.text = clearTime / (3600) + "h " +
                                            (clearTime % 3600) / 60 + "m " +
                                             clearTime % 60 + "s";
            if (usedItemNum < MIN_USED_ITEM_NUM) { playerRankPanel.SetAsUnusualData(); }

            // Stays "UNKNOWN" when no loaded profile has a matching id.
            string userName = "UNKNOWN";
            foreach (IUserProfile profile in profiles) {
                if (profile.id.Equals(score.userID)) {
                    userName = profile.userName; break;
                }
            }
            playerRankPanel.userName.text = userName;
        }

        // A missing player score, or one with value 0, is treated as "no score submitted", and the
        // warning text is shown instead of the player's row.
        if (data.PlayerScore != null && data.PlayerScore.value != 0)
        {
            myInnerPanel.SetActive(true);
            gpgsWarningText.SetActive(false);

            myRank.text = data.PlayerScore.rank.ToString();
            int usedItemNum = (int)data.PlayerScore.value / (GPGSManager.MAX_CLEAR_TIME + 1);
            int clearTime = (int)data.PlayerScore.value % (GPGSManager.MAX_CLEAR_TIME + 1);
            myUsedItemNum.text = usedItemNum + " / " + totalItemNum;
            myClearTime.text = clearTime / (3600) + "h " +
                                (clearTime % 3600) / 60 + "m " + 
                                clearTime % 60 + "s";
            Debug.Log("Local User Score (" + type.ToString() + "): #" + data.PlayerScore.rank + ", " + data.PlayerScore.value);
        }
        else {
            myInnerPanel.SetActive(false);
            gpgsWarningText.SetActive(true);
            Debug.Log("Local User Score (" + type.ToString() + "): null");
        }

        //* notify updated to the inner leaderboard button
        if (oneScrollviewUpdated)
        {
            // Second view finished, so the button is told and the flag is cleared for the next
            // pair of loads.
            innerLboardButton.OnLboardScrollviewUpdated(true);
            oneScrollviewUpdated = false;
        }
        else {
            // First view finished; wait for the other one.
            oneScrollviewUpdated = true;
        }
    }
}
