/*
 * Builds one hanger per point in hangerPointArray, switches them on one after another, and judges
 * the arrangement when a panel is dropped. CheckAllCorrect reads each hanger's panel Index in slot
 * order and hands the list to textGroup. A correct answer plays the accepted sound and tears the
 * shelf down; a wrong one clears arrangingSuccess on the Midnight Manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractableTextShelf : MonoBehaviour {

    public GameObject hangerPrefab;
    public Transform[] hangerPointArray;

    private InteractableTextHanger[] hangerArray;

    public InteractableTextGroup textGroup;
    
    private MidnightManager midnightManager;

    private static float closeTime = 1.6f;
    private static float hangerActivationGap = 0.7f;

    // Use this for initialization
    void Start () {
        midnightManager = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
        hangerArray = new InteractableTextHanger[hangerPointArray.Length];

        for (int i = 0; i < hangerPointArray.Length; i++)
        {
            InteractableTextHanger tmpHanger = Instantiate(hangerPrefab, this.transform).GetComponent<InteractableTextHanger>();
            tmpHanger.transform.position = hangerPointArray[i].position;
            tmpHanger.Index = i;

            hangerArray[i] = tmpHanger;
        }

        StartCoroutine(ActivateHangers());
    }

    private IEnumerator ActivateHangers()
    {
        foreach (InteractableTextHanger hanger in hangerArray)
        {
            // The wait comes before each activation, so with three hangers they appear at 0.7, 1.4
            // and 2.1 seconds.
            yield return new WaitForSeconds(hangerActivationGap);
            hanger.gameObject.SetActive(true);
        }
    }
    
	public bool CheckAllCorrect()
    {
        foreach (InteractableTextHanger hanger in hangerArray) {
            // An empty slot returns false early without touching arrangingSuccess.
            if(hanger.CheckPanelEmpty())
            {
                return false;
            }
        }

        int[] panelIndexArray = new int[hangerArray.Length];
        for (int i = 0; i < hangerArray.Length; i++)
        {
            panelIndexArray[i] = hangerArray[i].panel.Index;
        }
        bool allCorrect = textGroup.CheckAllCorrect(panelIndexArray);
        if(allCorrect)
        {
            midnightManager.PlayAcceptedASRC();
            StartCoroutine(DisableShelf());
        }
        else
        {
            midnightManager.arrangingSuccess = false;
        }
        return allCorrect;
    }

    private IEnumerator DisableShelf()
    {
        foreach (InteractableTextHanger hanger in hangerArray)
        {
            // Hangers fade and their panels start disabling at once; the manager is told only
            // after closeTime, and then the shelf is destroyed.
            hanger.DisableHanger();
        }

        yield return new WaitForSeconds(closeTime);

        midnightManager.InteractableTextAllCorrect();
        Destroy(this.gameObject);
    }
}
