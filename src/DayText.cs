/*
 * Finds the Midnight Manager at Start so DelayedLoadNextScene can have it run LoadNextScene one
 * second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayText : MonoBehaviour
{
    private MidnightManager midnightManager;

    private void Start()
    {
        midnightManager = GameObject.Find("Midnight Manager").GetComponent<MidnightManager>();
    }

    public void DelayedLoadNextScene()
    {
        this.midnightManager.Invoke("LoadNextScene", 1);
    }
}
