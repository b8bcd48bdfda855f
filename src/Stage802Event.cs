/*
 * Helper that the stage's event sequence drives. MemoryOn fires the Memory On trigger and shows a
 * single memory object. SetTouchEnabled switches raycasts on the script touch images and texts,
 * together with the manager's buttons and image raycasts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Stage802Event : MonoBehaviour {
    public List<GameObject> memoryList;
    public List<Image> scriptTouchImageList;
    public List<Text> scriptTouchTextList;

    public Animator eventAnim;
    public Stage802Manager manager;

    public void MemoryOn(int number) {
        eventAnim.SetTrigger("Memory On");

        // Only the entry at index number stays active; a number outside the list hides them all.
        for (int i = 0; i < memoryList.Count; i++) {
            if (i == number) {
                memoryList[i].SetActive(true);
            } else {
                memoryList[i].SetActive(false);
            }
        }
    }

    public void SetTouchEnabled(int value) {
        // Only 1 enables touch; 0 or any other value disables it.
        bool isEnabled = value == 1 ? true : false;

        foreach (Image image in scriptTouchImageList) {
            image.raycastTarget = isEnabled;
        }

        foreach (Text text in scriptTouchTextList) {
            text.raycastTarget = isEnabled;
        }

        manager.SetButtonInteractable(isEnabled);
        manager.SetImageRaycast(isEnabled);
    }
}
