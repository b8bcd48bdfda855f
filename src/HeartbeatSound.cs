/*
 * Keeps a single heartbeat object: the first instance claims the static obj slot and, if
 * dontDestroyOnLoad is set, survives scene loads, while later instances destroy themselves. After
 * fadeoutTime seconds it fires the animator's Fade-out trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartbeatSound : MonoBehaviour {

    public static GameObject obj = null;

    private AudioSource asrc; 

    public float fadeoutTime = 30f;
    public bool dontDestroyOnLoad = true;
    
    private void Awake()
    {
        if (obj != null)
        {
            // Duplicates return here, before fade-out scheduling and the AudioSource lookup.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            obj = this.gameObject;
        }

        if (this.dontDestroyOnLoad)
        {
            DontDestroyOnLoad(this.gameObject);
        }

        // A fadeoutTime of zero or less turns off the automatic fade-out.
        if(this.fadeoutTime > 0f)
        {
            this.Invoke("FadeOut", this.fadeoutTime);
        }

        asrc = this.GetComponent<AudioSource>();
    }

    public void FadeOut()
    {
        this.gameObject.GetComponent<Animator>().SetTrigger("Fade-out");
    }

    public void DestorySelf()
    {
        Destroy(this.gameObject);
    }

    public void PlaySound()
    {
        asrc.Play();
    }
}
