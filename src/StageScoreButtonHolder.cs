/*
 * Shows a day's score buttons in list order one gap apart, or fires each button's Close trigger at
 * the same pace. DeactivateScoreButtons instead hides every button at once and closes its score
 * panel. Each starter first stops any running sequence, so a new show, close or hide cancels one
 * still in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A day's row of score buttons, shown and closed one by one.
/// </summary>
public class StageScoreButtonHolder : MonoBehaviour
{
    public List<StageScoreButton> scoreButtonList;

    public void ActivateScoreButtons(float gap)
    {
        StopAllCoroutines();
        StartCoroutine(ActivateScoreButtonsCoroutine(gap));
    }

    private IEnumerator ActivateScoreButtonsCoroutine(float gap)
    {
        foreach (StageScoreButton scoreButton in scoreButtonList)
        {
            scoreButton.gameObject.SetActive(true);
            // With a gap of 0.1 and five buttons, the last one appears 0.4 seconds after the
            // first.
            yield return new WaitForSeconds(gap);
        }
    }

    public void DeactivateScoreButtons()
    {
        StopAllCoroutines();
        foreach (StageScoreButton scoreButton in scoreButtonList)
        {
            scoreButton.CloseScorePanel();
            scoreButton.gameObject.SetActive(false);
        }
    }

    public void CloseScoreButtons(float gap)
    {
        StopAllCoroutines();
        StartCoroutine(CloseScoreButtonsCoroutine(gap));
    }

    private IEnumerator CloseScoreButtonsCoroutine(float gap)
    {
        foreach (StageScoreButton scoreButton in scoreButtonList)
        {
            // Only the animator trigger is set; the buttons stay active objects.
            scoreButton.GetComponent<Animator>().SetTrigger("Close");
            yield return new WaitForSeconds(gap);
        }
    }

    public void SetInteractive(bool interactive)
    {
        foreach (StageScoreButton scoreButton in scoreButtonList)
        {
            scoreButton.isInteractive = interactive;
        }
    }
}
