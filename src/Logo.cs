/*
 * Hides the logo cube each time the logo is enabled; public methods show it or start its "Close"
 * animation.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
    public GameObject logoCube;
    
    private void OnEnable() {
        logoCube.SetActive(false);
    }

    public void ActiateLogoCube() {
        logoCube.SetActive(true);
    }

    public void CloseLogoCube() {
        logoCube.GetComponent<Animator>().SetTrigger("Close");
    }
}
