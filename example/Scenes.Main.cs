// The main menu ("Main Scene") and the Cloud Canvas prefab, built from what the main menu's scripts look up or take in fields.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    // Eight days of six stages; day 8 has the ending, Stage807, seventh.
    const int Days = 8;
    /// <summary>
    /// Shared by the score grid and the stage rows, so both hold 6 × 7 + 7 = 49 entries.
    /// </summary>
    static int StagesOf(int day) => day == 8 ? 7 : 6;

    static partial void AddMainScene()
    {
        // Registers the builder that runs when "Main Scene" is loaded.
        builders["Main Scene"] = MainScene;
        // Every scene may show a cloud notification, so the prefab is there from the start.
        if (!Resources.prefabs.ContainsKey("prefabs/Cloud Canvas")) Resources.prefabs["prefabs/Cloud Canvas"] = StubHost.MakePrefab(MakeCloudCanvas());
    }

    /// <summary>
    /// The root carries both the Canvas and the CloudCanvas script. The panel parent starts
    /// inactive, and its Animator is handed to the script together with its transform. The returned
    /// object is the template the prefab is made from.
    /// </summary>
    static GameObject MakeCloudCanvas()
    {
        GameObject root = Ui("Cloud Canvas", null, typeof(Canvas), typeof(CloudCanvas));
        CloudCanvas cc = root.GetComponent<CloudCanvas>();
        GameObject parent = Off(Ui("Panel Parent", root.transform, typeof(Animator)));
        (cc.panelParent, cc.panelParentAnim) = (parent.transform, parent.GetComponent<Animator>());
        cc.panelImage = Add<Image>(Ui("Panel", parent.transform));
        cc.notificationText = Label("Notification Text", parent.transform);
        (cc.positiveColor, cc.idleColor, cc.negativeColor) = (new Color(0.3f, 0.8f, 0.4f), new Color(0.8f, 0.8f, 0.8f), new Color(0.9f, 0.3f, 0.3f));
        return root;
    }

    /// <summary>
    /// Deactivates and returns the same object, so creation and hiding fit in one expression.
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }
    static Text Label(string name, Transform parent) => Add<Text>(Ui(name, parent));
    /// <summary>
    /// The listener is attached while the scene is built, so Player.Click reaches the handler
    /// through onClick.
    /// </summary>
    static Button ButtonTo(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button b = Add<Button>(Ui(name, parent));
        b.onClick.AddListener(onClick);
        return b;
    }
    // A back button: a MainPanelButton of index -1 on the panel it closes.
    static MainPanelButton BackButton(Transform panel)
    {
        // The Animator is on the same object, so buttonAnim is taken from it. Index -1 sets it
        // apart from the main panel's buttons, which are numbered 0–3.
        MainPanelButton b = Add<MainPanelButton>(Ui("Back Button", panel, typeof(Animator)));
        (b.buttonAnim, b.index) = (b.GetComponent<Animator>(), -1);
        return b;
    }

    static void MainScene()
    {
        // Four managers share one object, so later steps reach each of them with GetComponent on
        // this object.
        GameObject manager = Obj("Main Menu Manager", null, typeof(MainMenuManager), typeof(UITextManager), typeof(ImageEffectManager), typeof(AudioMixerManager));
        MainMenuManager mm = manager.GetComponent<MainMenuManager>();
        // The UITextManager is kept in a local as well, because Listed adds to its lists
        // throughout the build.
        UITextManager uitm = mm.UITM = manager.GetComponent<UITextManager>();
        (uitm.basicUITextList, uitm.subUITextList, uitm.storeUITextTarget) = (new List<TextWrapper>(), new List<TextWrapper>(), StoreUITextTarget.BASIC);
        (mm.firstStageName, mm.glitchIntensity, mm.glitchActiveTime, mm.glitchWaitTime) = ("Stage101", 0.3f, 0.2f, 8f);
        mm.allClearColor = new Color(1f, 0.8f, 0.2f);
        manager.GetComponent<AudioMixerManager>().audioMixer = Resources.Load<AudioMixer>("Audio Mixers/Main Audio Mixer");
        // A text the UITextManager fills: keyed by its name, or by its StaticNamedObject when tagged "STATIC NAMED".
        Text Listed(string name, Transform parent, string staticKey = null)
        {
            Text t = Label(name, parent);
            // A key and tag are set only when staticKey is given. Texts without one are left to be
            // matched by their object name, which is why those are named after their keys.
            if (staticKey != null) { t.tag = "STATIC NAMED"; Add<StaticNamedObject>(t.gameObject).key = staticKey; }
            // Every Listed text goes into the basic list; nothing here fills the sub list.
            uitm.basicUITextList.Add(new TextWrapper { target = t });
            return t;
        }

        GameObject camera = Obj("UI Camera", null, typeof(Camera), typeof(UICameraManager), typeof(GlitchEffect), typeof(BloomOptimized), typeof(Noise));
        camera.GetComponent<UICameraManager>().isMainScene = true;
        // The glitch effect starts disabled, so "show UI Camera" reports it as off until something
        // turns it on.
        camera.GetComponent<GlitchEffect>().enabled = false;
        Obj("Blur Camera", null, typeof(Camera), typeof(Blur)).GetComponent<Blur>().enabled = false;
        // These three sources are also given to the guide panels below for their prev, next and
        // done sounds.
        mm.UIPositiveASRC = Add<AudioSource>(Obj("UI Positive ASRC"));
        mm.UINegativeASRC = Add<AudioSource>(Obj("UI Negative ASRC"));
        mm.UISelectionASRC = Add<AudioSource>(Obj("UI Selection ASRC"));
        // Every panel below hangs under this one canvas.
        Transform canvas = Ui("Canvas", null, typeof(Canvas)).transform;

        // Main Panel: logo, the four main buttons (index 0-3), achievements and language buttons.
        MainPanel mp = Add<MainPanel>(Ui("Main Panel", canvas));
        GameObject logo = Ui("Logo", mp.transform, typeof(Animator));
        mp.logoAnim = logo.GetComponent<Animator>();
        // The all-clear colour targets two different renderers: a SpriteRenderer on the cube and a
        // UI Image on the line.
        mm.allClearColorObjectList = new List<GameObject> { Obj("Logo Cube", logo.transform, typeof(SpriteRenderer)), Ui("Logo Line", logo.transform, typeof(Image)) };
        mp.buttonList = new List<MainPanelButton>();
        string[] names = { "Leaderboard Button", "Play Button", "How To Button", "Settings Button" };
        string[] keys = { "MAIN_LBOARD_BTN", "MAIN_PLAY_BTN", "MAIN_HOWTO_BTN", "MAIN_SETTINGS_BTN" };
        // The index follows the names array: 0 leaderboard, 1 play, 2 how-to, 3 settings. The back
        // buttons use -1.
        for (int i = 0; i < 4; i++)
        {
            MainPanelButton b = Add<MainPanelButton>(Ui(names[i], mp.transform, typeof(Animator)));
            (b.buttonAnim, b.index) = (b.GetComponent<Animator>(), i);
            mp.buttonList.Add(b);
            // The play button's label is named "Play Label" and is tied to its key through the
            // static tag; the other three labels are named by their keys.
            if (i == 1) Listed("Play Label", b.transform, keys[i]);
            else Listed(keys[i], b.transform);
        }
        // Each of these buttons gets an Animator on the same object, and that Animator becomes the
        // panel's reference.
        mp.achvButtonAnim = Add<Animator>(ButtonTo("Achievement Button", mp.transform, mm.OnAchvButtonClicked).gameObject);
        mp.langButtonAnim = Add<Animator>(ButtonTo("Language Button", mp.transform, mm.OnLanguageButtonClicked).gameObject);
        mp.lboardUpdateIndicator1 = Off(Ui("Lboard Update Indicator 1", mp.transform));

        // Leaderboard Panel: scoreboard of every stage, total score, and the inner leaderboard.
        LeaderboardPanel lb = Add<LeaderboardPanel>(Off(Ui("Leaderboard Panel", canvas, typeof(Animator))));
        lb.anim = lb.GetComponent<Animator>();
        mm.leaderboardPanel = mp.leaderboardPanel = lb;
        mm.lboardMainButton = BackButton(lb.transform);
        // These three are plain objects with Animators, not Text components.
        lb.sboardText = Ui("Scoreboard Text", lb.transform, typeof(Animator));
        lb.headerDayText = Ui("Header Day Text", lb.transform, typeof(Animator));
        lb.headerStageText = Ui("Header Stage Text", lb.transform, typeof(Animator));
        lb.scoreMayNotEqualText = Listed("SCORE_MAY_NOT_EQUAL_TEXT", lb.transform).gameObject;
        Add<Animator>(lb.scoreMayNotEqualText);
        lb.totalScoreText = Label("Total Score Text", lb.transform);
        Add<Animator>(lb.totalScoreText.gameObject);
        lb.scoreButtonHolderList = new List<StageScoreButtonHolder>();
        // Button names join day and stage: day 2, stage 3 gives "Score Button 203", and the last
        // is "Score Button 807". stageNum holds only n, the stage's place within its day.
        for (int day = 1; day <= Days; day++)
        {
            StageScoreButtonHolder holder = Add<StageScoreButtonHolder>(Ui("Day " + day + " Scores", lb.transform));
            holder.scoreButtonList = new List<StageScoreButton>();
            for (int n = 1; n <= StagesOf(day); n++)
            {
                StageScoreButton sb = Add<StageScoreButton>(Ui("Score Button " + day + "0" + n, holder.transform, typeof(Image), typeof(Animator)));
                (sb.stageNum, sb.leaderboardPanel, sb.image) = (n, lb, sb.GetComponent<Image>());
                (sb.clearedColor, sb.notClearedColor) = (Color.white, new Color(0.4f, 0.4f, 0.4f));
                // Each button's score panel starts hidden, with its text inside it.
                sb.scorePanel = Off(Ui("Score Panel", sb.transform));
                sb.scoreText = Label("Score Text", sb.scorePanel.transform);
                holder.scoreButtonList.Add(sb);
            }
            lb.scoreButtonHolderList.Add(holder);
        }
        InnerLeaderboardButton ilb = Add<InnerLeaderboardButton>(Ui("Inner Leaderboard Button", lb.transform, typeof(Image), typeof(Animator)));
        (ilb.image, ilb.text) = (ilb.GetComponent<Image>(), Listed("INNER_LBOARD_BTN", ilb.transform));
        (ilb.idleColor, ilb.pressedColor, ilb.disabledColor) = (Color.white, new Color(0.7f, 0.7f, 0.7f), new Color(0.3f, 0.3f, 0.3f));
        // The update indicator and the warning panel both start hidden; the warning panel already
        // holds its listed text.
        ilb.lboardUpdateIndicator2 = Off(Ui("Lboard Update Indicator 2", ilb.transform));
        ilb.warningPanel = Off(Ui("Lboard Warning Panel", ilb.transform));
        Listed("LBOARD_WARNING_TEXT", ilb.warningPanel.transform);
        lb.innerLboardButton = ilb;
        ScoreboardButton sboard = Add<ScoreboardButton>(Ui("Scoreboard Button", lb.transform));
        sboard.leaderboardPanel = lb;
        // The same scoreboard button is reachable from the main menu manager and from the
        // leaderboard panel.
        mm.sboardButton = lb.sboardButton = sboard;

        // Inner Leaderboard Panel: first-play and best-play boards, each a scroll view of rank rows and the player's own row.
        InnerLeaderboardPanel ilp = Add<InnerLeaderboardPanel>(Ui("Inner Leaderboard Panel", lb.transform));
        (lb.innerLeaderboardPanel, ilb.innerLboardPanel, ilp.innerLboardButton) = (ilp, ilp, ilb);
        (ilp.selectedImageColor, ilp.selectedTextColor, ilp.idleTextColor) = (Color.white, new Color(0f, 0f, 0f), Color.white);
        // Gathers each side's parts, index 0 for FP and 1 for BP, before they are copied into the
        // panel's fields.
        var side = new (Button button, Image image, Text text, GameObject panel, Transform content, Text rank, Text used, Text time, GameObject mine, GameObject warning)[2];
        for (int i = 0; i < 2; i++)
        {
            string s = i == 0 ? "FP" : "BP";
            // A per-iteration copy: the for variable i is one variable shared by all iterations,
            // so a lambda capturing it would see its final value, 2. With this copy, FP's button
            // passes 0 and BP's passes 1.
            int mode = i;
            Button b = ButtonTo(s + " Button", ilp.transform, () => ilp.OnModeButtonClicked(mode));
            RectTransform panel = (RectTransform)Ui(s + " Panel", ilp.transform).transform;
            (panel.anchoredPosition, panel.sizeDelta) = (new Vector2(-300f, 0f), new Vector2(1000f, 1400f));
            Transform viewport = Ui("Viewport", panel).transform;
            GameObject mine = Ui(s + " My Panel", panel);
            // Each side's warning text sits inside its viewport, hidden, 800 by 100.
            GameObject warning = Off(Label(s + " GPGS Warning Text", viewport).gameObject);
            ((RectTransform)warning.transform).sizeDelta = new Vector2(800f, 100f);
            Add<LboardWarningContainer>(warning);
            // The tuple order must match the declaration at 315, since the fields are read back by
            // name below.
            side[i] = (b, Add<Image>(b.gameObject), Label(s + " Button Text", b.transform), panel.gameObject, Ui("Content", viewport).transform,
                Label(s + " My Rank", mine.transform), Label(s + " My Used Item Num", mine.transform), Label(s + " My Clear Time", mine.transform), mine, warning);
        }
        (ilp.fpButton, ilp.fpButtonImage, ilp.fpButtonText, ilp.fpPanel, ilp.fpContent) = (side[0].button, side[0].image, side[0].text, side[0].panel, side[0].content);
        (ilp.fpMyRank, ilp.fpMyUsedItemNum, ilp.fpMyClearTime, ilp.fpMyInnerPanel, ilp.fpGPGSWarningText) = (side[0].rank, side[0].used, side[0].time, side[0].mine, side[0].warning);
        (ilp.bpButton, ilp.bpButtonImage, ilp.bpButtonText, ilp.bpPanel, ilp.bpContent) = (side[1].button, side[1].image, side[1].text, side[1].panel, side[1].content);
        (ilp.bpMyRank, ilp.bpMyUsedItemNum, ilp.bpMyClearTime, ilp.bpMyInnerPanel, ilp.bpGPGSWarningText) = (side[1].rank, side[1].used, side[1].time, side[1].mine, side[1].warning);
        // The scene starts on the FP side: its button cannot be pressed and the BP panel is
        // hidden.
        ilp.fpButton.interactable = false;
        ilp.bpPanel.SetActive(false);
        // The rank row is built at the scene root and then turned into the prefab the inner panel
        // uses for its rows. Its unusual-data text starts hidden.
        PlayerRankPanel row = Add<PlayerRankPanel>(Ui("Player Rank Panel"));
        (row.rank, row.userName) = (Label("Rank", row.transform), Label("User Name", row.transform));
        (row.clearTime, row.usedItemNum) = (Label("Clear Time", row.transform), Label("Used Item Num", row.transform));
        row.unusualDataText = Label("UNUSUAL_DATA_TEXT", row.transform);
        row.unusualDataText.gameObject.SetActive(false);
        row.darkTextColor = new Color(0.4f, 0.4f, 0.4f);
        ilp.playerRankPanelPrefab = StubHost.MakePrefab(row.gameObject);

        // Play Panel: day buttons in a scroll view, a panel of stage rows per day, the swipe area.
        PlayPanel pp = Add<PlayPanel>(Off(Ui("Play Panel", canvas)));
        mm.playPanel = mp.playPanel = pp;
        mm.playMainButton = BackButton(pp.transform);
        GameObject daySelection = Ui("Day Selection Panel", pp.transform, typeof(Animator));
        pp.daySelectionPanelAnim = daySelection.GetComponent<Animator>();
        DayScrollView scroll = Add<DayScrollView>(Ui("Day Scroll View", daySelection.transform));
        // The content sits two levels down, under a viewport, and the day buttons are placed
        // inside it.
        scroll.content = (RectTransform)Ui("Content", Ui("Viewport", scroll.transform).transform).transform;
        scroll.content.anchoredPosition = new Vector2(100f, 0f); // a scroll content starts off the origin
        (pp.buttonList, pp.stageSelectionPanelList) = (new List<DaySelectionButton>(), new List<StageSelectionPanel>());
        for (int day = 1; day <= Days; day++)
        {
            DaySelectionButton db = Add<DaySelectionButton>(Ui("Day " + day + " Button", scroll.content));
            ((RectTransform)db.transform).anchoredPosition = new Vector2(200f * (day - 1), 0f);
            db.button = Add<Button>(db.gameObject);
            // The listener is attached here, so a click reaches the day button's own handler.
            db.button.onClick.AddListener(db.OnButtonClicked);
            db.bg = Add<Image>(Ui("Background", db.transform));
            db.text = Label("Day Text", db.transform);
            db.text.text = "Day " + day;
            (db.textSelectedColor, db.textUnselectedColor) = (new Color(0f, 0f, 0f), Color.white);
            pp.buttonList.Add(db);
            // Each day's stage panel starts hidden and is added in the same order as its day
            // button, so index d - 1 of both lists belongs to day d.
            StageSelectionPanel ssp = Add<StageSelectionPanel>(Off(Ui("Day " + day + " Stages", pp.transform)));
            ssp.stageList = new List<StageStatus>();
            for (int n = 1; n <= StagesOf(day); n++)
            {
                // Rows are named like the score buttons, e.g. "Row 305".
                StageStatus st = Add<StageStatus>(Ui("Row " + day + "0" + n, ssp.transform, typeof(Button), typeof(Animator)));
                st.title = Label("Title", st.transform);
                // Titles get the static tag and a StaticNamedObject, but no key is set here,
                // unlike texts made by Listed.
                st.title.tag = "STATIC NAMED";
                Add<StaticNamedObject>(st.title.gameObject);
                st.explanationText = Label("Explanation", st.transform);
                ssp.stageList.Add(st);
            }
            pp.stageSelectionPanelList.Add(ssp);
        }
        // The swipe detector is a child of the play panel, so it is active only while that panel
        // is.
        Ui("Swipe Detecting Area", pp.transform, typeof(SwipeDetection));

        // How-to Panel: section buttons, a two-page guide per section, the shared prev/next/done/back buttons.
        HowToPanel ht = Add<HowToPanel>(Off(Ui("How To Panel", canvas, typeof(Animator))));
        ht.anim = ht.GetComponent<Animator>();
        mp.howToPanel = ht;
        mm.howToMainButton = BackButton(ht.transform);
        // HowToPanel.ShowGuide wires these four at run time (RemoveAllListeners first), so the scene wires none.
        Button Shared(string name) => Add<Button>(Off(Ui(name, ht.transform)));
        (ht.prevButton, ht.nextButton, ht.doneButton, ht.backButton) = (Shared("Prev Button"), Shared("Next Button"), Shared("Done Button"), Shared("Guide Back Button"));
        mm.howToBackButton = ht.backButton;
        (ht.buttonList, ht.contentList) = (new List<SectionButton>(), new List<GameObject>());
        // Two sections, each with a hidden guide of two hidden pages.
        for (int s = 1; s <= 2; s++)
        {
            SectionButton sec = Add<SectionButton>(Ui("Section " + s + " Button", ht.transform, typeof(Animator)));
            sec.howToPanel = ht;
            ht.buttonList.Add(sec);
            GuidePanel guide = Add<GuidePanel>(Off(Ui("Guide " + s, ht.transform)));
            (guide.isInGameGuide, guide.howToPanel) = (false, ht);
            guide.panelList = new List<GameObject> { Off(Ui("Page 1", guide.transform)), Off(Ui("Page 2", guide.transform)) };
            (guide.prevButton, guide.nextButton, guide.doneButton, guide.backButton) = (ht.prevButton.gameObject, ht.nextButton.gameObject, ht.doneButton.gameObject, ht.backButton.gameObject);
            (guide.prevASRC, guide.nextASRC, guide.doneASRC) = (mm.UINegativeASRC, mm.UIPositiveASRC, mm.UISelectionASRC);
            ht.contentList.Add(guide.gameObject);
        }

        // Settings Panel: SFX on/off through the ImageEffectManager; the volumes are AudioMixerManager's (send SetBGMVolume / SetSoundEffectVolume).
        SettingsPanel settings = Add<SettingsPanel>(Off(Ui("Settings Panel", canvas, typeof(Animator))));
        settings.anim = settings.GetComponent<Animator>();
        mp.settingsPanel = settings;
        mm.settingsMainButton = BackButton(settings.transform);
        ImageEffectManager effects = manager.GetComponent<ImageEffectManager>();
        // Both SFX buttons call into the ImageEffectManager on the manager object, not into the
        // settings panel.
        Add<SFXButton>(ButtonTo("SFX On Button", settings.transform, effects.OnSFXOnButtonClicked).gameObject);
        Add<SFXButton>(ButtonTo("SFX Off Button", settings.transform, effects.OnSFXOffButtonClicked).gameObject);

        // Language Panel with its ENG and KOR buttons (they wire themselves in Start).
        LanguagePanel languages = Add<LanguagePanel>(Off(Ui("Language Panel", canvas)));
        mm.languagePanel = languages.gameObject;
        languages.languageButtonList = new List<LanguageSelectionButton>();
        foreach (string language in new[] { "ENG", "KOR" })
        {
            // Each button's "Selected" child is given to it as langSelected.
            LanguageSelectionButton lsb = Add<LanguageSelectionButton>(Ui(language + " Button", languages.transform, typeof(Button)));
            (lsb.language, lsb.button, lsb.langSelected) = (language, lsb.GetComponent<Button>(), Ui("Selected", lsb.transform));
            languages.languageButtonList.Add(lsb);
        }

        // Close, rate and overlay panels.
        mm.closeOverlayPanel = Off(Ui("Close Overlay Panel", canvas, typeof(CloseOverlayPanel)));
        mm.closePanel = Off(Ui("Close Panel", canvas));
        Listed("CLOSE_PANEL_TEXT", mm.closePanel.transform);
        ButtonTo("Quit Button", mm.closePanel.transform, mm.OnCloseButtonClicked);
        mm.ratePanel = Off(Ui("Rate Panel", canvas));
        Listed("RATE_PANEL_TEXT", mm.ratePanel.transform);
        ButtonTo("Rate OK Button", mm.ratePanel.transform, mm.OnRateOkButtonClicked);

        // Debug buttons.
        KillPrefButton kill = Add<KillPrefButton>(Ui("Kill Pref Button", canvas));
        Add<Button>(kill.gameObject).onClick.AddListener(kill.OnKillPrefButtonClicked);
        KillPrefButton killCloud = Add<KillPrefButton>(Ui("Kill Cloud Button", canvas));
        Add<Button>(killCloud.gameObject).onClick.AddListener(killCloud.OnKillCloudButtonClicked);
        LogButton log = Add<LogButton>(Ui("Log Button", canvas));
        // The log panel starts hidden inside its button, with the log text in the panel.
        log.targetPanel = Off(Ui("Log Panel", log.transform));
        log.targetText = Label("Log Text", log.targetPanel.transform);
        Add<Button>(log.gameObject).onClick.AddListener(log.OnLogButtonClicked);
    }
}
