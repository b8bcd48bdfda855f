/*
 * Tracks which panel hangs on one shelf slot and drives its animator: an empty slot blinks, a
 * filled one idles, and once faded out it ignores every further SetPanel. Dropping a panel asks
 * the parent shelf to check the whole arrangement.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractableTextHanger : MonoBehaviour {

    public int Index { get; set; }

    public InteractablePanel panel;
    private InteractableTextShelf shelf;
    public HangerState state;

    private Animator anim;

    // Use this for initialization
    void Start () {
        shelf = this.transform.parent.GetComponent<InteractableTextShelf>();
        anim = GetComponent<Animator>();
    }

    public void SetPanel(InteractablePanel panel,  bool isTouchOver)
    {
        if(state == HangerState.FADEOUT)
        {
            return;
        }

        this.panel = panel;

        if (panel != null)
        {
            if (isTouchOver)
            {
                // A correct full arrangement locks the panel; by then the shelf has already set
                // every hanger, this one included, to FADEOUT.
                if(shelf.CheckAllCorrect())
                {
                    panel.IsAvailable = false;
                } 
                else 
                {
                    if (state != HangerState.IDLE)
                    {
                        state = HangerState.IDLE;
                        // The opposite trigger is reset so a pending Blink cannot fire after Idle.
                        anim.ResetTrigger("Blink");
                        anim.SetTrigger("Idle");
                    }
                }
            }
            else
            {
                if (state != HangerState.IDLE)
                {
                    state = HangerState.IDLE;
                    anim.ResetTrigger("Blink");
                    anim.SetTrigger("Idle");
                }
            }
        }
        else
        {
            if(state != HangerState.BLINKING)
            {
                state = HangerState.BLINKING;
                anim.ResetTrigger("Idle");
                anim.SetTrigger("Blink");
            }
        }
    }
    
    public bool CheckPanelEmpty()
    {
        return panel == null ? true : false;
    }

    public void DisableHanger()
    {
        if(state != HangerState.FADEOUT)
        {
            state = HangerState.FADEOUT;
            anim.SetTrigger("Fade-out");
            // The shelf calls this after confirming every slot is filled, so panel is non-null on
            // that path.
            panel.DisablePanel();
        }
    }
}
