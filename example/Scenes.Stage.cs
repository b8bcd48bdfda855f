// The puzzle stage scenes (Stage202, Stage806): one NormalStageManager stage, built from what the stage scripts look up.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    static partial void AddStageScenes()
    {
        // Each pass gets its own name and next, so each builder sets scriptFileName to its own
        // stage name.
        foreach (var (name, next) in new[] { ("Stage202", "Stage203"), ("Stage806", "Stage807") })
            builders[name] = () => Stage(name, typeof(NormalStageManager), next).GetComponent<NormalStageManager>().scriptFileName = name;
    }

    /// <summary>The pieces with an item file, each put once on a default shelf (the rectangle three times).</summary>
    public static readonly string[] Shapes = { "Rectangle Overall", "Circle Overall", "Diamond Overall", "Parallelogram Narrow L Overall",
        "Isosceles Triangle Up Overall", "Right Triangle LB Overall", "Rectangular Corner LB Overall" };

    /// <summary>
    /// A puzzle stage named after its stage file, run by the given StageManager subclass, with a shelf of (item, count) slots
    /// named "ITEM Slot" (default: Shapes). Screen 1080x1920: the UI camera maps screen pixels to world units; views World1
    /// (top left, 3D) and World2-4 (top right, bottom left, bottom right) are 520 px squares around (540, 960), each view's
    /// camera shows its 10x10 grid, cell (x, y) of World2 at screen (540 + 52x, 960 + 52y). Returns the Game Manager.
    /// </summary>
    public static GameObject Stage(string name, Type manager, string next, params (string item, int count)[] shelf)
    {
        // Every Text made through T is added to this list. At the end, the list becomes
        // UITextManager's basicUITextList.
        var texts = new List<TextWrapper>();
        // With a key, the text is also tagged "STATIC NAMED" and given a StaticNamedObject that
        // holds the key. Either way the Text itself is returned.
        Text T(string textName, Transform parent, string key = null)
        {
            GameObject go = Ui(textName, parent, typeof(Text));
            if (key != null) { go.tag = "STATIC NAMED"; Add<StaticNamedObject>(go).key = key; }
            texts.Add(new TextWrapper { target = go.GetComponent<Text>() });
            return go.GetComponent<Text>();
        }
        // B always makes an Image with a Button, plus any extra component types. A null onClick
        // leaves the button without a listener.
        GameObject B(string buttonName, Transform parent, UnityAction onClick, params Type[] more)
        {
            GameObject go = Ui(buttonName, parent, typeof(Image), typeof(Button));
            foreach (Type t in more) go.AddComponent(t);
            if (onClick != null) go.GetComponent<Button>().onClick.AddListener(onClick);
            return go;
        }
        // Off hides an object but returns it, so a newly made object can be hidden and stored in
        // one expression.
        GameObject Off(GameObject go) { go.SetActive(false); return go; }

        // The Game Manager carries the stage manager and every shared manager on one object. That
        // is why callers reach them all with GetComponent on the returned object.
        GameObject gm = Obj("Game Manager", null, manager, typeof(GoalManager), typeof(ScreenTouch), typeof(Viewport), typeof(ScriptManager),
            typeof(HomeManager), typeof(SettingManager), typeof(HintButtonManager), typeof(ImageEffectManager), typeof(UITextManager),
            typeof(ColorManager), typeof(AudioMixerManager), typeof(Achievement));
        // GetComponent(Type) returns a Component, so this cast throws if the manager type is not a
        // StageManager.
        var sm = (StageManager)gm.GetComponent(manager);
        sm.nextStageName = next;
        sm.achievement = gm.GetComponent<Achievement>();
        gm.GetComponent<GoalManager>().stageName = name;
        gm.GetComponent<AudioMixerManager>().audioMixer = Resources.Load<UnityEngine.Audio.AudioMixer>("Audio Mixers/Main Audio Mixer");
        var colors = gm.GetComponent<ColorManager>();
        colors.mainColor = new Color(0.105882354f, 0.8980392f, 0f, 1f);
        colors.darkColor = new Color(0.1f, 0.1f, 0.1f, 1f);
        // The chained assignment sets the home panel, goal panel and normal white colours all to
        // white.
        colors.homePanelColor = colors.goalPanelColor = colors.normalWhiteColor = Color.white;
        colors.homeButtonPressedColor = new Color(0.8f, 0.8f, 0.8f, 1f);

        GameObject uiCamera = Obj("UI Camera", null, typeof(Camera), typeof(UICameraManager), typeof(GlitchEffect), typeof(BloomOptimized), typeof(Noise));
        uiCamera.tag = "MainCamera";
        // The camera sits at the centre of the 1080x1920 screen.
        uiCamera.transform.position = new Vector3(540f, 960f, -10f);
        uiCamera.GetComponent<Camera>().orthographic = true;
        // An orthographic size of 960 is half of 1920, so the 1920 world units in view match 1920
        // pixels.
        uiCamera.GetComponent<Camera>().orthographicSize = 960f;
        // The glitch effect and the blur start disabled.
        uiCamera.GetComponent<GlitchEffect>().enabled = false;
        Obj("Blur Camera", null, typeof(Camera), typeof(Blur)).GetComponent<Blur>().enabled = false;

        // Main Canvas is centred at (540, 960) and sized 1080x1920, so canvas positions line up
        // with screen pixels.
        GameObject canvas = Ui("Main Canvas", null, typeof(Canvas), typeof(MainCanvas));
        canvas.transform.position = new Vector3(540f, 960f, 0f);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080f, 1920f);
        GameObject floating = Ui("Item Floating Canvas", null, typeof(Canvas));
        floating.transform.position = new Vector3(540f, 960f, 0f);
        // The 1040 px square viewport panel holds two 520 px views on each side.
        GameObject panel = Ui("Viewport Panel", canvas.transform);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(1040f, 1040f);
        Ui("Viewport Center", panel.transform, typeof(Image));
        // "Stage202".Substring(5) gives "202", so the title is named "STAGE_202_TITLE". A name
        // shorter than five characters would throw here.
        T("STAGE_" + name.Substring(5) + "_TITLE", canvas.transform).tag = "STAGE TITLE";

        // Handles the selected piece shows: each an Image with a child Image.
        GameObject Handle(string handleName, Type type)
        {
            GameObject go = Ui(handleName, canvas.transform, typeof(Image), type);
            Ui(handleName + " Image", go.transform, typeof(Image));
            return go;
        }
        var mc = canvas.GetComponent<MainCanvas>();
        // P makes one handle named "Pivot " + type and sets its pivotType, so there are eight
        // pivots, "Pivot LT" through "Pivot R".
        Pivot P(PivotType type) { var p = Handle("Pivot " + type, typeof(Pivot)).GetComponent<Pivot>(); p.pivotType = type; return p; }
        (mc.pivotLT, mc.pivotLB, mc.pivotRT, mc.pivotRB) = (P(PivotType.LT), P(PivotType.LB), P(PivotType.RT), P(PivotType.RB));
        (mc.pivotT, mc.pivotB, mc.pivotL, mc.pivotR) = (P(PivotType.T), P(PivotType.B), P(PivotType.L), P(PivotType.R));
        // The delete and move handles are not stored anywhere and can only be found by their
        // names.
        Handle("Delete Handle", typeof(DeleteHandle));
        Handle("Move Handle", typeof(MoveHandle));

        var home = gm.GetComponent<HomeManager>();
        var setting = gm.GetComponent<SettingManager>();
        var effects = gm.GetComponent<ImageEffectManager>();
        B("Home Button", canvas.transform, home.OnHomeButtonClicked);
        // The setting and hint buttons get no listener.
        B("Setting Button", canvas.transform, null);
        B("Hint Button", canvas.transform, null, typeof(Animator));

        // The shelf: a slot per piece, whose template is a piece prefab.
        GameObject itemShelf = Ui("Item Shelf", canvas.transform, typeof(Image), typeof(ItemShelf));
        // IMCPList starts empty. The slots below are not added to it.
        itemShelf.GetComponent<ItemShelf>().IMCPList = new List<ItemMaxCountPair>();
        // All pieces share this one Pivot Trans prefab.
        GameObject pivotTrans = StubHost.MakePrefab(Ui("Pivot Trans"));
        // By default, Shapes[0], the rectangle, gets three and each of the other six pieces gets
        // one, for seven slots.
        if (shelf.Length == 0) shelf = Array.ConvertAll(Shapes, s => (s, s == Shapes[0] ? 3 : 1));
        foreach (var (item, count) in shelf)
        {
            GameObject slot = Ui(item + " Slot", itemShelf.transform, typeof(Image), typeof(ItemOnShelf), typeof(AudioSource));
            Ui("Item Count Text", slot.transform, typeof(Text));
            var onShelf = slot.GetComponent<ItemOnShelf>();
            // Piece is called once per slot, so each slot gets its own prefab even if two slots
            // name the same item.
            onShelf.targetItemObject = Piece(item, pivotTrans);
            // Setting both counts to the same value makes every slot start full.
            onShelf.itemCount = onShelf.maxItemCount = count;
        }

        // The views: a camera each, World2-4 a grid and a hint parent, World1 the 3D view turning around Focus.
        for (int n = 1; n <= 4; n++)
        {
            Transform world = Obj("World" + n).transform;
            // The worlds sit at x = 20, 40, 60 and 80, far enough apart that their 10x10 grids
            // never overlap.
            world.position = new Vector3(20f * n, 0f, 0f);
            Camera cam = Obj("Camera", world, typeof(Camera)).GetComponent<Camera>();
            // World1 alone has a perspective camera at (7, 6, -7) looking around Focus. The
            // continue skips the grid and Hint Parent, so World1 has neither.
            if (n == 1)
            {
                cam.gameObject.AddComponent<World1Camera>();
                cam.transform.localPosition = new Vector3(7f, 6f, -7f);
                Obj("Focus", world);
                Obj("World1 Grid", world, typeof(SpriteRenderer)).tag = "WORLD1 GRID";
                Obj("Guide Grid", world, typeof(GuideGrid));
                foreach (string d in new[] { "Top", "Left", "Front" }) Obj("Direction " + d, world, typeof(SpriteRenderer));
                continue;
            }
            cam.orthographic = true;
            // For the other views, a camera at (5, 5) stands over the middle of a grid running
            // from 0 to 10.
            cam.transform.localPosition = new Vector3(5f, 5f, -10f);
            Obj("Grid", world, typeof(SpriteRenderer));
            Obj("Hint Parent", world).layer = LayerMask.NameToLayer("World" + n); // hint parts take its layer
        }

        GameObject scriptPanel = Ui("Script Panel", canvas.transform, typeof(Image), typeof(AudioSource));
        Ui("Script Text", scriptPanel.transform, typeof(Text));
        GameObject overlay = Ui("Overlay Canvas", null, typeof(Canvas));
        var script = gm.GetComponent<ScriptManager>();
        script.scriptPanel = scriptPanel;
        // The overlay button calls ShowNextLine on the stage's ScriptManager. It starts hidden.
        script.scriptOverlayPanel = Off(B("Script Overlay Panel", overlay.transform, () => script.ShowNextLine()));
        script.scriptPanelAudioSource = scriptPanel.GetComponent<AudioSource>();
        script.screenTouch = gm.GetComponent<ScreenTouch>();
        script.stageManager = sm;
        script.UICM = uiCamera.GetComponent<UICameraManager>();
        script.lastLineColor = Color.white;
        // The home, setting and hint overlays all sit on Overlay Canvas and start hidden.
        home.HomeOverlayPanel = Off(Ui("Home Overlay Panel", overlay.transform, typeof(Image), typeof(HomeOverlayPanel)));
        setting.SettingOverlayPanel = Off(B("Setting Overlay Panel", overlay.transform, setting.OnSettingOverlayPanelClicked));
        Off(Ui("Hint Overlay Panel", overlay.transform, typeof(Image), typeof(HintOverlayPanel)));

        Transform group = Obj("Canvas Group").transform;
        // The goal canvas starts hidden, and the stage manager holds it.
        GameObject goal = Off(Ui("Goal Canvas", group, typeof(Canvas)));
        sm.goalCanvas = goal;
        Transform goalPanel = Ui("Goal Panel", Ui("Goal Overlay Panel", goal.transform).transform, typeof(Image)).transform;
        Ui("Text", B("Home Button", goalPanel, home.OnHomeOkButtonClicked).transform, typeof(Text));
        // The Next Scene button calls OnNextStageClicked with 0.
        Ui("Text", B("Next Scene Button", goalPanel, () => sm.OnNextStageClicked(0f)).transform, typeof(Text));
        // NEW_RECORD_TEXT is a child of SUCCESS_TEXT and starts hidden. Neither text gets a key.
        Off(T("NEW_RECORD_TEXT", T("SUCCESS_TEXT", goalPanel).transform).gameObject);
        Ui("Clear Time Value Text", goalPanel, typeof(Text));
        Ui("Used Item Value Text", goalPanel, typeof(Text));

        home.HomeCanvas = Off(Ui("Home Canvas", group, typeof(Canvas)));
        Transform homePanel = Ui("Home Panel", home.HomeCanvas.transform, typeof(Image)).transform;
        // Each home panel button's text uses the button's own name as its key.
        T("Text", B("HOME_PANEL_OK_BTN", homePanel, home.OnHomeOkButtonClicked).transform, "HOME_PANEL_OK_BTN");
        T("Text", B("HOME_PANEL_HOME_CANCEL_BTN", homePanel, home.OnHomeOverlayPanelClicked).transform, "HOME_PANEL_HOME_CANCEL_BTN");

        setting.SettingCanvas = Off(Ui("Setting Canvas", group, typeof(Canvas)));
        Transform settingPanel = Ui("Setting Panel", setting.SettingCanvas.transform, typeof(Image)).transform;
        T("Text", B("SETTING_PANEL_RESTART_MISSION_BTN", settingPanel, setting.OnRestartMissionButtonClicked).transform, "SETTING_PANEL_RESTART_MISSION_BTN");
        // Both SFX buttons carry an SFXButton, and each calls its own ImageEffectManager method.
        B("SFX On Button", settingPanel, effects.OnSFXOnButtonClicked, typeof(SFXButton));
        B("SFX Off Button", settingPanel, effects.OnSFXOffButtonClicked, typeof(SFXButton));

        GameObject hint = Off(Ui("Hint Canvas", group, typeof(Canvas), typeof(HintCanvas)));
        var hc = hint.GetComponent<HintCanvas>();
        hc.hintPanel = Ui("Hint Panel", hint.transform, typeof(Image));
        hc.hintPanelOKBtn = B("HINT_PANEL_OK_BTN", hc.hintPanel.transform, hc.OnHintPanelOKBtnClicked).GetComponent<Button>();
        T("Text", hc.hintPanelOKBtn.transform, "HINT_PANEL_OK_BTN");
        hc.hintPanelCancelBtn = B("Hint Cancel Button", hc.hintPanel.transform, null).GetComponent<Button>();
        hc.hintPanelTimeText = new TextWrapper { target = T("HINT_PANEL_TIME_TEXT", hc.hintPanel.transform) };
        hc.hintPanelNumText = new TextWrapper { target = T("HINT_PANEL_NUM_TEXT", hc.hintPanel.transform) };
        hc.hintSelPanel = Ui("Hint Selection Panel", hint.transform, typeof(Image));
        hc.hintSelPanelCancelBtn = B("Hint Selection Cancel Button", hc.hintSelPanel.transform, null).GetComponent<Button>();
        Transform selection = Ui("Hint Viewport Selection", hc.hintSelPanel.transform).transform;
        Ui("Horizontal Line", selection, typeof(Image));
        Ui("Vertical Line", selection, typeof(Image));
        // The viewport buttons pass 0 for top, 1 for left and 2 for front.
        hc.hintTopBtn = B("Hint Top Button", selection, () => hc.OnViewportSelBtnClicked(0)).GetComponent<Button>();
        hc.hintLeftBtn = B("Hint Left Button", selection, () => hc.OnViewportSelBtnClicked(1)).GetComponent<Button>();
        hc.hintFrontBtn = B("Hint Front Button", selection, () => hc.OnViewportSelBtnClicked(2)).GetComponent<Button>();

        // The nesting is Loading Canvas, then Loading Overlay Panel, then Loading Panel. The cube
        // and the text sit in the innermost one.
        Transform loading = Ui("Loading Panel", Ui("Loading Overlay Panel", Ui("Loading Canvas", group, typeof(LoadingCanvas)).transform).transform, typeof(Image)).transform;
        Obj("Loading Cube", loading, typeof(SpriteRenderer));
        T("LOADING_PANEL_TEXT", loading);

        // These audio sources are not stored and can only be reached by their names.
        foreach (string source in new[] { "Goal Manager ASRC", "Goal Manager ASRC 2", "UI Open ASRC", "UI Close ASRC", "UI Done ASRC" })
            Obj(source, null, typeof(AudioSource));
        Obj("Background Music ASRC", null, typeof(AudioSource), typeof(Animator));
        GPGSManager.GetInstance(); // the GPGS Manager the main menu keeps across scenes; made here when a stage is played first

        var uitm = gm.GetComponent<UITextManager>();
        uitm.basicUITextList = texts;
        // subUITextList starts empty. All texts made through T are in the basic list.
        uitm.subUITextList = new List<TextWrapper>();
        return gm;
    }

    // A piece prefab named after its item file: an Item subclass with the colliders of its smallest size (2x2 cells),
    // its rect's pivot at the bottom-left corner as the scripts count cells from there.
    static GameObject Piece(string item, GameObject pivotTrans)
    {
        // The piece is created without a parent, tagged ITEM, and sized 2x2 with its pivot at the
        // bottom-left corner.
        GameObject go = Ui(item, null, typeof(AudioSource));
        go.tag = "ITEM";
        var rt = (RectTransform)go.transform;
        rt.pivot = Vector2.zero;
        rt.sizeDelta = new Vector2(2f, 2f);
        // Box offsets each collider by half its size so that it spans from (0, 0) to (w, h). For
        // example, Box(1, 2) gets offset (0.5, 1) and covers x 0 to 1, y 0 to 2.
        BoxCollider2D Box(float w, float h) { var b = Add<BoxCollider2D>(go); b.size = new Vector2(w, h); b.offset = new Vector2(w / 2f, h / 2f); return b; }
        // The arguments are flat x, y pairs. (0, 0, 2, 0, 1, 2) gives three points. An odd count
        // drops the last value.
        Item Poly<T>(params float[] xy) where T : Item
        {
            var points = new Vector2[xy.Length / 2];
            for (int i = 0; i < points.Length; i++) points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
            Add<PolygonCollider2D>(go).points = points;
            return Add<T>(go);
        }
        Item piece;
        switch (item)
        {
            case "Circle Overall":
                var circle = Add<CircleCollider2D>(go);
                // A radius of 1 at offset (1, 1) fills the same 2x2 square that the boxes cover.
                circle.radius = 1f;
                circle.offset = new Vector2(1f, 1f);
                piece = Add<CircleColliderItem>(go);
                ((CircleColliderItem)piece).circleCol1 = circle;
                break;
            // Polygon points in the order each ChangeColliderSize moves them.
            case "Diamond Overall": piece = Poly<DiamondItem>(0, 1, 1, 2, 2, 1, 1, 0); break;
            case "Parallelogram Narrow L Overall": piece = Poly<ParallelogramItem>(0, 2, 2, 1, 2, 0, 0, 1); break;
            case "Isosceles Triangle Up Overall": piece = Poly<IsoscelesTriangleItem>(0, 0, 2, 0, 1, 2); break;
            case "Right Triangle LB Overall": piece = Poly<RightTriangleItem>(0, 2, 0, 0, 2, 0); break;
            case "Rectangular Corner LB Overall":
                // The 1x2 vertical and 2x1 horizontal boxes overlap at cell (0, 0) and form an L
                // along the left and bottom edges.
                var (vertical, horizontal) = (Box(1f, 2f), Box(2f, 1f));
                piece = Add<RectangularCornerItem>(go);
                ((RectangularCornerItem)piece).boxColVertical = vertical;
                ((RectangularCornerItem)piece).boxColHorizontal = horizontal;
                break;
            // Any other name, including "Rectangle Overall", gets a single 2x2 box and a
            // BoxColliderItem.
            default: Box(2f, 2f); piece = Add<BoxColliderItem>(go); break;
        }
        piece.itemName = item;
        piece.scalingType = ItemScalingType.OVERALL;
        piece.pivotTransPrefab = pivotTrans;
        // Every piece type gets the same name, scaling type and pivot prefab before the object is
        // made a prefab.
        return StubHost.MakePrefab(go);
    }
}
