/*
 * Applies a color palette held in public fields to UI elements and gameplay components found in
 * the open scene. ChangeColor runs from OnEnable, and because of ExecuteInEditMode that also
 * happens in the editor, so scene objects are recolored outside play mode. Top-level targets are
 * found by name or tag and each block is skipped when its object is absent. Lookups nested inside
 * a found object are not checked, so that part of the hierarchy must exist as named. GoalManager,
 * ScriptManager and HintButtonManager only receive color values here and apply them later
 * themselves.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes OnEnable, and with it ChangeColor, run in edit mode as well as play mode.
/// </summary>
[ExecuteInEditMode]
public class ColorManager : MonoBehaviour
{
    /// <summary>
    /// Accent color used for most icons, texts and backlights, and as the base of GoalManager's
    /// achieved colors.
    /// </summary>
    public Color mainColor;
    public Color darkColor;
    public Color homePanelColor;
    public Color homeButtonPressedColor;
    public Color goalPanelColor;
    public Color backgroundColor;
    public Color normalWhiteColor;

    void OnEnable()
    {
        // There is no Update, so later palette edits show only after the component is re-enabled
        // or ChangeColor is called again.
        ChangeColor();
    }

    // Change color of game objects
    public void ChangeColor()
    {
        // GameObject.Find returns null for missing or inactive objects, and UnityEngine.Object's
        // bool conversion turns that into false, so the block is skipped.
        if (GameObject.Find("Game Manager"))
        {
            GameObject gameManager = GameObject.Find("Game Manager");
            if (gameManager.GetComponent<GoalManager>())
            {
                GoalManager goalManager = gameManager.GetComponent<GoalManager>();
                // Keeps mainColor's RGB but fixes alpha at 0.235 for the grid and 0.784 for
                // directions. GoalManager.Start resets only its idle colors, so these values last
                // even if this runs before that Start.
                goalManager.achievedGridColor = new Color(mainColor.r, mainColor.g, mainColor.b, 0.235294118f);
                goalManager.achievedItemColor = mainColor;
                goalManager.achievedDirectionColor = new Color(mainColor.r, mainColor.g, mainColor.b, 0.784313725f);
            }
            if (gameManager.GetComponent<ScriptManager>())
            {
                gameManager.GetComponent<ScriptManager>().scriptColor = mainColor;
            }
            if (gameManager.GetComponent<HintButtonManager>())
            {
                // Hint color takes the darker shade, unlike the script color above.
                gameManager.GetComponent<HintButtonManager>().hintColor = darkColor;
            }
        }

        if (GameObject.Find("Viewport Panel"))
        {
            // Only direct children are visited. A child carrying both an Image and a Text gets
            // both tinted.
            for (int i = 0; i < GameObject.Find("Viewport Panel").transform.childCount; i++)
            {
                Transform viewportPanelChild = GameObject.Find("Viewport Panel").transform.GetChild(i);
                if (viewportPanelChild.GetComponent<Image>())
                {
                    viewportPanelChild.GetComponent<Image>().color = mainColor;
                }
                if (viewportPanelChild.GetComponent<Text>())
                {
                    viewportPanelChild.GetComponent<Text>().color = mainColor;
                }
            }
        }
        if (GameObject.Find("Home Button"))
        {
            // The found object must have an Image, otherwise GetComponent returns null, the
            // assignment throws and the rest of ChangeColor does not run.
            GameObject.Find("Home Button").GetComponent<Image>().color = mainColor;
        }
        if (GameObject.Find("Setting Button"))
        {
            GameObject.Find("Setting Button").GetComponent<Image>().color = mainColor;
        }
        if (GameObject.Find("Hint Button"))
        {
            GameObject.Find("Hint Button").GetComponent<Image>().color = mainColor;
        }
        if (GameObject.Find("Text Day"))
        {
            GameObject.Find("Text Day").GetComponent<Text>().color = mainColor;
        }
        // Tag lookup returns a single active object, so only one stage title is recolored even if
        // several carry the tag.
        if (GameObject.FindGameObjectWithTag("STAGE TITLE"))
        {
            GameObject.FindGameObjectWithTag("STAGE TITLE").GetComponent<Text>().color = mainColor;
        }
        if (GameObject.Find("Viewport Center Image"))
        {
            GameObject.Find("Viewport Center Image").GetComponent<Image>().color = mainColor;
        }
        if (GameObject.Find("Item Shelf"))
        {
            Transform itemShelf = GameObject.Find("Item Shelf").transform;
            // The shelf itself takes darkColor. Every direct child must have an Image and a child
            // named "Item Count Text" with a Text.
            itemShelf.GetComponent<Image>().color = darkColor;
            for (int i = 0; i < itemShelf.childCount; i++)
            {
                Transform itemShelfChild = itemShelf.GetChild(i);
                itemShelfChild.GetComponent<Image>().color = mainColor;
                itemShelfChild.Find("Item Count Text").GetComponent<Text>().color = mainColor;
            }
        }
        if (GameObject.Find("Backlight Top"))
        {
            GameObject.Find("Backlight Top").GetComponent<Image>().color = mainColor;
        }
        if (GameObject.Find("Backlight Bottom"))
        {
            GameObject.Find("Backlight Bottom").GetComponent<Image>().color = mainColor;
        }
        if (GameObject.Find("Background Panel"))
        {
            // backgroundColor is applied only here.
            GameObject.Find("Background Panel").GetComponent<Image>().color = backgroundColor;
        }
        if (GameObject.Find("Script Panel"))
        {
            Transform scriptPanel = GameObject.Find("Script Panel").transform;
            scriptPanel.GetComponent<Image>().color = darkColor;
            scriptPanel.Find("Script Text").GetComponent<Text>().color = mainColor;
        }
        // Transform.Find, unlike GameObject.Find, also reaches inactive children, so hidden
        // canvases under an active Canvas Group are still recolored.
        if (GameObject.Find("Canvas Group"))
        {
            Transform canvasGroup = GameObject.Find("Canvas Group").transform;
            if (canvasGroup.Find("Goal Canvas"))
            {
                // Once Goal Canvas exists, the whole Goal Overlay Panel / Goal Panel path is
                // assumed to exist.
                Transform goalPanel = canvasGroup.Find("Goal Canvas").Find("Goal Overlay Panel").Find("Goal Panel");
                goalPanel.GetComponent<Image>().color = goalPanelColor;
                // The goal panel's home button uses the home palette, while the next-scene button
                // and result texts use goalPanelColor. In each button the first child holds the
                // label Text.
                goalPanel.Find("Home Button").GetComponent<Image>().color = homePanelColor;
                goalPanel.Find("Home Button").GetChild(0).GetComponent<Text>().color = homePanelColor;
                goalPanel.Find("Next Scene Button").GetComponent<Image>().color = goalPanelColor;
                goalPanel.Find("Next Scene Button").GetChild(0).GetComponent<Text>().color = goalPanelColor;
                goalPanel.Find("SUCCESS_TEXT").GetComponent<Text>().color = goalPanelColor;
                goalPanel.Find("SUCCESS_TEXT").transform.Find("NEW_RECORD_TEXT").GetComponent<Text>().color = goalPanelColor;
            }
            // One shared button palette is built here: normal and highlighted use homePanelColor,
            // pressed uses homeButtonPressedColor, disabled is a translucent gray. ColorBlock is a
            // struct, so each button receives its own copy.
            var homePanelBtnColorBlock = new ColorBlock()
            {
                normalColor = homePanelColor,
                highlightedColor = homePanelColor,
                pressedColor = homeButtonPressedColor,
                disabledColor = new Color(0.784313725f, 0.784313725f, 0.784313725f, 0.5019608f),
                colorMultiplier = 1,
                fadeDuration = 0.1f
            };
            if (canvasGroup.Find("Home Canvas"))
            {
                Transform homePanel = canvasGroup.Find("Home Canvas").Find("Home Panel");
                homePanel.GetComponent<Image>().color = homePanelColor;
                Button homePanelOkBtn = homePanel.Find("HOME_PANEL_OK_BTN").GetComponent<Button>();
                // Assigning Button.colors replaces the button's whole tint-transition set.
                homePanelOkBtn.colors = homePanelBtnColorBlock; 
            }
            if (canvasGroup.Find("Setting Canvas"))
            {
                Transform settingPanel = canvasGroup.Find("Setting Canvas").Find("Setting Panel");
                settingPanel.GetComponent<Image>().color = homePanelColor;
                Button settingPanelRestartMissionBtn = settingPanel.Find("SETTING_PANEL_RESTART_MISSION_BTN").GetComponent<Button>();
                settingPanelRestartMissionBtn.colors = homePanelBtnColorBlock;
            }
            if (canvasGroup.Find("Hint Canvas"))
            {
                Transform hintPanel = canvasGroup.Find("Hint Canvas").Find("Hint Panel");
                hintPanel.GetComponent<Image>().color = homePanelColor;
                Button hintPanelOkBtn = hintPanel.Find("HINT_PANEL_OK_BTN").GetComponent<Button>();
                hintPanelOkBtn.colors = homePanelBtnColorBlock;
                hintPanel.Find("HINT_PANEL_TIME_TEXT").GetComponent<Text>().color = homePanelColor;
                hintPanel.Find("HINT_PANEL_NUM_TEXT").GetComponent<Text>().color = homePanelColor;

                // The selection panel is a sibling of Hint Panel, so it is looked up from Hint
                // Canvas.
                Transform hintSelectionPanel = canvasGroup.Find("Hint Canvas").Find("Hint Selection Panel");
                hintSelectionPanel.GetComponent<Image>().color = homePanelColor;
                Transform hintSelectionBackground = hintSelectionPanel.Find("Hint Viewport Selection");
                hintSelectionBackground.Find("Horizontal Line").GetComponent<Image>().color = homePanelColor;
                hintSelectionBackground.Find("Vertical Line").GetComponent<Image>().color = homePanelColor;
                Button hintTopBtn = hintSelectionBackground.Find("Hint Top Button").GetComponent<Button>();
                hintTopBtn.colors = homePanelBtnColorBlock;
                Button hintLeftBtn = hintSelectionBackground.Find("Hint Left Button").GetComponent<Button>();
                hintLeftBtn.colors = homePanelBtnColorBlock;
                Button hintFrontBtn = hintSelectionBackground.Find("Hint Front Button").GetComponent<Button>();
                hintFrontBtn.colors = homePanelBtnColorBlock;
            }
            if (canvasGroup.Find("Loading Canvas"))
            {
                Transform loadingPanel = canvasGroup.Find("Loading Canvas").Find("Loading Overlay Panel").Find("Loading Panel");
                // The loading panel uses mainColor throughout, including the cube, which is a
                // SpriteRenderer rather than a UI Image.
                loadingPanel.GetComponent<Image>().color = mainColor;
                loadingPanel.Find("Loading Cube").GetComponent<SpriteRenderer>().color = mainColor;
                loadingPanel.Find("LOADING_PANEL_TEXT").GetComponent<Text>().color = mainColor;
            }

        }
    }
}
