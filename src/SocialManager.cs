/*
 * On start, asks the social platform to authenticate the local user, then only logs whether it
 * succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialManager : MonoBehaviour
{
    void Start()
    {
        Social.localUser.Authenticate(ProcessAuthentication);       
    }

    void ProcessAuthentication(bool success) {
        if (success) {
            Debug.Log ("Authenticated");
        }
        else
            Debug.Log ("Failed to authenticate");
    }
}
