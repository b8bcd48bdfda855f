using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A day's stage rows on the play panel, brought in and closed PlayPanel.stageStatusGap apart.
/// </summary>
public class StageSelectionPanel : MonoBehaviour
{
    public List<StageStatus> stageList;

    /// <summary>
    /// The first call, made while the play panel is being set up, shows the rows at once; later
    /// calls bring them in one by one.
    /// </summary>
    public void ActivateStageStatus(bool first)
    {
        StopAllCoroutines();

        if (first)
        {
            foreach (StageStatus stageStatus in stageList)
            {
                stageStatus.gameObject.SetActive(true);
            }
            return;
        }

        foreach (StageStatus stageStatus in stageList)
        {
            stageStatus.gameObject.SetActive(false);
        }
        StartCoroutine(ActivateStageStatusCoroutine());
    }

    private IEnumerator ActivateStageStatusCoroutine()
    {
        foreach (StageStatus stageStatus in stageList)
        {
            yield return new WaitForSeconds(PlayPanel.stageStatusGap);
            stageStatus.gameObject.SetActive(true);
        }
    }

    public void DeactivateStageStatus()
    {
        StopAllCoroutines();
        foreach (StageStatus stageStatus in stageList)
        {
            stageStatus.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }

    public void CloseStageStatus()
    {
        StopAllCoroutines();
        StartCoroutine(CloseStageStatusCoroutine());
    }

    private IEnumerator CloseStageStatusCoroutine()
    {
        foreach (StageStatus stageStatus in stageList)
        {
            if (stageStatus.gameObject.activeSelf)
            {
                stageStatus.GetComponent<Animator>().SetTrigger("Close");
                yield return new WaitForSeconds(PlayPanel.stageStatusGap);
            }
        }
    }

    public void SetInteractableFalse()
    {
        foreach (StageStatus stageStatus in stageList)
        {
            stageStatus.SetInteractableFalse();
        }
    }
}
