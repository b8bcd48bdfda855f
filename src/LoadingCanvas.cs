/*
 * Forwards blur on and off requests to the StageManager on "Game Manager"; sm is set in Start, so
 * calls made before Start have nothing to use.
 */
using UnityEngine;

public class LoadingCanvas : MonoBehaviour
{
    private StageManager sm;

    private void Start()
    {
        sm = GameObject.Find("Game Manager").GetComponent<StageManager>();
    }

    public void ActiveBlur() {
        sm.ChangeBlurState(true);
    }

    public void DeactiveBlur()
    {
        sm.ChangeBlurState(false);
    }
}
