using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the SFX on/off buttons; the button of the current setting is the one that cannot be
/// pressed.
/// </summary>
public class SFXButton : MonoBehaviour
{
    private void Start()
    {
        // A missing setting counts as on, as UICameraManager reads it.
        string enableSFX = SaveAndLoad.LoadDeserializedValue<string>(SaveAndLoad.ENABLE_SFX);
        bool isSFXOn = enableSFX == null || enableSFX.Equals("true");
        bool isOnButton = gameObject.name.Equals("SFX On Button");

        if (isOnButton == isSFXOn)
        {
            DisableSFXButton();
        }
        else
        {
            EnableSFXButton();
        }
    }

    public void EnableSFXButton()
    {
        GetComponent<Button>().interactable = true;
    }

    public void DisableSFXButton()
    {
        GetComponent<Button>().interactable = false;
    }
}
