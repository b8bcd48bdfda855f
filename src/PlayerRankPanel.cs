/*
 * Marks one leaderboard row as unusual data: it shows a localized notice looked up by the notice
 * Text's object name and switches the row's four texts to the dark colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankPanel : MonoBehaviour
{
    public Text rank;
    public Text userName;
    public Text clearTime;
    public Text usedItemNum;

    public Text unusualDataText;
    public Color darkTextColor;

    public void SetAsUnusualData()
    {
        UITextManager uiMng = GameObject.Find("Main Menu Manager").GetComponent<UITextManager>();

        unusualDataText.text = uiMng.GetSingleUIText(unusualDataText.name);
        unusualDataText.gameObject.SetActive(true);
        rank.color = darkTextColor;
        userName.color = darkTextColor;
        clearTime.color = darkTextColor;
        usedItemNum.color = darkTextColor;
    }
}
