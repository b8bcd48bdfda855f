/*
 * On Awake, when activeOnAwake is set, activates every direct child of this object.
 */
using UnityEngine;

public class BlackCanvas : MonoBehaviour
{
    public bool activeOnAwake = true;

    private void Awake()
    {
        if (activeOnAwake)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
