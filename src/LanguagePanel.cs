/*
 * Marks the selected language: the button whose language equals targetLang is disabled and shows
 * its marker, and every other button is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguagePanel : MonoBehaviour
{
    public List<LanguageSelectionButton> languageButtonList;

    public void ResetLanguageButtons(string targetLang) {
        foreach (LanguageSelectionButton langButton in languageButtonList) {
            langButton.ChangeButtonInteractable(!langButton.language.Equals(targetLang));
        }
    }
}
