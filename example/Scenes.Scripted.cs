// The scripted stages: each StageManager subclass in a stage built with the shared recipe (Scenes.Stage), plus
// only what its manager reads: guide panels, blinking lists, the loading animator, memories, cracks, colour managers, view labels.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void AddScriptedStages()
    {
        // Each builder first calls Scripted, which builds the whole shared stage. Only after that
        // do the Go, TextOf and Cam lookups below find anything, because they search by name for
        // objects that Stage created.
        builders["Stage101"] = () =>
        {
            // Stage101 leads to Stage102 and keeps the default shelf. Stage names its title text
            // "STAGE_" + "Stage101".Substring(5) + "_TITLE", which is "STAGE_101_TITLE", and tags
            // it "STAGE TITLE". The tag lookup for b_stage finds that object.
            var m = Scripted<Stage101Manager>("Stage101", "Stage102");
            (m.scriptFileName, m.scriptText, m.loadingAnim) = ("Stage101", TextOf("Script Text"), LoadingAnim());
            (m.firstGuidePanel, m.secondGuidePanel) = (Guide("First Guide Panel"), Guide("Second Guide Panel"));
            (m.b_item_shelf, m.b_home, m.b_settings, m.b_script_panel) = (Go("Item Shelf"), Go("Home Button"), Go("Setting Button"), Go("Script Panel"));
            (m.b_viewport_panel, m.b_viewport_center, m.b_stage) = (Go("Viewport Panel"), Go("Viewport Center"), GameObject.FindGameObjectWithTag("STAGE TITLE"));
            // Unlike the other b_ fields, which point at objects Stage already made, b_day is a
            // new Text object placed under Main Canvas.
            m.b_day = Ui("Text Day", Go("Main Canvas").transform, typeof(Text));
            (m.b_cam1, m.b_cam2, m.b_cam3, m.b_cam4) = (Cam(1), Cam(2), Cam(3), Cam(4));
            (m.unlockSequenceClip, m.doubleBeepClip, m.doubleBeepGrantedClip) = (Clip("unlock_sequence"), Clip("double_beep"), Clip("double_beep_granted"));
            // The returned object is not stored, so it can only be reached by its name, "Stage101
            // ASRC".
            Obj("Stage101 ASRC", null, typeof(AudioSource));
        };
        builders["Stage102"] = () =>
        {
            var m = Scripted<Stage102Manager>("Stage102", "Stage103");
            (m.scriptFileName, m.scriptText) = ("Stage102", TextOf("Script Text"));
            // Add puts the HintManager on the Game Manager object beside the stage manager and
            // returns it, so the hint file is set in the same expression.
            Add<HintManager>(m.gameObject).hintFileName = "Stage102-Hint"; // a guide's Done shows the next hint line
            (m.firstGuidePanel, m.secondGuidePanel) = (Guide("First Guide Panel"), Guide("Second Guide Panel"));
        };
        builders["Stage103"] = () =>
        {
            // Passing a shelf replaces the default Shapes shelf. This stage gets exactly two
            // slots: one circle and three rectangles.
            var m = Scripted<Stage103Manager>("Stage103", "Stage104", ("Circle Overall", 1), ("Rectangle Overall", 3));
            (m.scriptFileName, m.scriptText) = ("Stage103", TextOf("Script Text"));
            (m.firstGuidePanel, m.secondGuidePanel) = (Guide("First Guide Panel"), Guide("Second Guide Panel"));
        };
        builders["Stage104"] = () =>
        {
            // Stage104 has a single guidePanel, not the first/second pair that Stage101–103 use.
            var m = Scripted<Stage104Manager>("Stage104", "Stage105");
            (m.scriptFileName, m.scriptText, m.guidePanel) = ("Stage104", TextOf("Script Text"), Guide("Guide Panel"));
        };
        builders["Stage105"] = () =>
        {
            // Stage105's shelf is one slot of eight rectangles.
            var m = Scripted<Stage105Manager>("Stage105", "Stage106", ("Rectangle Overall", 8));
            (m.scriptFileName, m.scriptText, m.guidePanel) = ("Stage105", TextOf("Script Text"), Guide("Guide Panel"));
        };
        builders["Stage106"] = () =>
        {
            // Stage106 is followed by StageM02 and reads two script files.
            var m = Scripted<Stage106Manager>("Stage106", "StageM02");
            (m.scriptFileName, m.secondScriptFileName, m.scriptText, m.guidePanel) = ("Stage106", "Stage106-2", TextOf("Script Text"), Guide("Guide Panel"));
            // This BlinkingManager sits on the manager's own object and is not kept in a field.
            // Outro(1) makes the script panel's blink raise event 1 instead of the 2 that the
            // other outros use.
            Blinks(m.gameObject, Outro(1));
        };
        builders["Stage201"] = () =>
        {
            var m = Scripted<Stage201Manager>("Stage201", "Stage202");
            (m.scriptFileName, m.loadingAnim) = ("Stage201", LoadingAnim());
            // Stage201 puts its intro BlinkingManager on the Game Manager object and keeps no
            // reference to it. Stage301 and Stage401 instead hold theirs in introBlinkingManager.
            Blinks(m.gameObject, Intro());
        };
        builders["Stage301"] = () =>
        {
            var m = Scripted<Stage301Manager>("Stage301", "Stage302");
            (m.scriptFileName, m.loadingAnim, m.guidePanel) = ("Stage301", LoadingAnim(), Guide("Guide Panel"));
            // The intro gets a holder object of its own, so its BlinkingManager does not share an
            // object with any other.
            m.introBlinkingManager = Blinks(Obj("Intro Blinking Manager"), Intro());
        };
        // A BlinkingStageManager stage with all its parts: intro, guide panel, second script, outro.
        builders["Stage401"] = () =>
        {
            // Stage401 uses the general BlinkingStageManager rather than a stage-specific
            // subclass.
            var m = Scripted<BlinkingStageManager>("Stage401", "Stage402");
            (m.firstScriptFileName, m.secondScriptFileName, m.loadingAnim, m.guidePanel) = ("Stage401", "Stage401-2", LoadingAnim(), Guide("Guide Panel"));
            // Each Blinks call adds one BlinkingManager with its own list. The first call also
            // creates the scene's single "Blinking ASRC", which the second call then finds.
            m.introBlinkingManager = Blinks(Obj("Intro Blinking Manager"), Intro());
            // Separate holder objects keep the intro and outro managers apart, so each carries
            // only its own blink list.
            m.outroBlinkingManager = Blinks(Obj("Outro Blinking Manager"), Outro(2));
        };
        // The question stage: QA001's answers are pieces dropped in the top (1), left (2) or front (3) view; an outro ends it.
        builders["Stage501"] = () =>
        {
            // MidnightStageManager runs Stage501 with a shelf of six rectangles.
            var m = Scripted<MidnightStageManager>("Stage501", "Stage502", ("Rectangle Overall", 6));
            m.QAFileName = "QA001";
            m.outroBlinkingManager = Blinks(Obj("Outro Blinking Manager"), Outro(2));
            // This adds three labels under Viewport Panel whose texts are "TOP", "LEFT" and
            // "FRONT", in that order.
            foreach (string view in new[] { "Top", "Left", "Front" })
                Add<Text>(Ui(view + " Viewport Text", Go("Viewport Panel").transform)).text = view.ToUpperInvariant();
        };
        builders["Stage702"] = () =>
        {
            // The background AudioSource gets an object of its own. The clip is loaded from
            // Resources/Sounds/edu_background, and Load yields null if that file is missing.
            var m = Scripted<Stage702Manager>("Stage702", "Stage703");
            (m.scriptFileName, m.backgroundASRC, m.backgroundClip) = ("Stage702", Add<AudioSource>(Obj("Background ASRC")), Clip("edu_background"));
            // Colors makes a new ColorManager that copies every colour from the Game Manager's
            // ColorManager except mainColor. The two managers built below therefore differ only in
            // their main colour.
            ColorManager Colors(string name, Color main)
            {
                ColorManager colors = Add<ColorManager>(Obj(name)), stage = m.GetComponent<ColorManager>();
                (colors.mainColor, colors.darkColor, colors.homePanelColor, colors.goalPanelColor, colors.normalWhiteColor) =
                    (main, stage.darkColor, stage.homePanelColor, stage.goalPanelColor, stage.normalWhiteColor);
                colors.homeButtonPressedColor = stage.homeButtonPressedColor;
                return colors;
            }
            // The "original" manager keeps the stage's own main colour.
            m.originalColorManager = Colors("Original Color Manager", m.GetComponent<ColorManager>().mainColor).gameObject;
            m.eduColorManager = Colors("Edu Color Manager", new Color(1f, 0.6f, 0.1f, 1f)).gameObject;
            // The edu colour manager starts inactive, so at first only the original one is active.
            m.eduColorManager.SetActive(false);
        };
        // Stage802: no intro; the event of the first script shows memories; a second script and an outro end it.
        builders["Stage802"] = () =>
        {
            // Stage802 has no intro. Its two script files are "Stage802" and "Stage802-2".
            var m = Scripted<Stage802Manager>("Stage802", "Stage803");
            (m.firstScriptFileName, m.secondScriptFileName) = ("Stage802", "Stage802-2");
            m.outroBlinkingManager = Blinks(Obj("Outro Blinking Manager"), Outro(2));
            // The event object is created with an Animator, and the next line reads that same
            // Animator back into eventAnim.
            var e = m.stage802Event = Add<Stage802Event>(Obj("Stage802 Event", null, typeof(Animator)));
            (e.eventAnim, e.manager, e.memoryList) = (e.GetComponent<Animator>(), m, new List<GameObject>());
            // Four hidden Image objects, "Memory 0" to "Memory 3", go under Main Canvas and into
            // memoryList in index order.
            for (int i = 0; i < 4; i++)
            {
                GameObject memory = Ui("Memory " + i, Go("Main Canvas").transform, typeof(Image));
                memory.SetActive(false);
                e.memoryList.Add(memory);
            }
            // Stage already set scriptOverlayPanel, so the Script Panel image and the overlay
            // image can both be collected here.
            e.scriptTouchImageList = new List<Image> { Go("Script Panel").GetComponent<Image>(), m.GetComponent<ScriptManager>().scriptOverlayPanel.GetComponent<Image>() };
            e.scriptTouchTextList = new List<Text> { TextOf("Script Text") };
        };
        builders["Stage803"] = () =>
        {
            // Stage803 calls Stage directly and fetches its NormalStageManager by type.
            GameObject gm = Stage("Stage803", typeof(NormalStageManager), "Stage804");
            gm.GetComponent<NormalStageManager>().scriptFileName = "Stage803";
            // The achievement gets the Transform of World1's camera, the 3D view.
            Add<Stage803Achievement>(gm).world1Camera = Cam(1).transform;
        };
        builders["Stage807"] = () =>
        {
            // Stage807 is followed by the Ending scene.
            var m = Scripted<Stage807Manager>("Stage807", "Ending");
            m.scriptFileName = "Stage807";
            // Crack makes a hidden Image under Main Canvas. Calling it for 1, 2 and 3 gives "Crack
            // 1" to "Crack 3".
            GameObject Crack(int n) { GameObject c = Ui("Crack " + n, Go("Main Canvas").transform, typeof(Image)); c.SetActive(false); return c; }
            (m.crack1, m.crack2, m.crack3) = (Crack(1), Crack(2), Crack(3));
            // This adds a new Animator to the UI Camera that Stage created and hands it to the
            // manager.
            m.ingameCameraAnim = Add<Animator>(Go("UI Camera"));
        };
    }

    /// <summary>
    /// Stage adds typeof(T) to the Game Manager, which is why GetComponent&lt;T&gt; finds the
    /// manager. An empty shelf makes Stage use the default Shapes shelf.
    /// </summary>
    static T Scripted<T>(string name, string next, params (string item, int count)[] shelf) where T : StageManager =>
        Stage(name, typeof(T), next, shelf).GetComponent<T>();
    /// <summary>
    /// GameObject.Find returns only active objects. Anything Stage has already turned off, such as
    /// Goal Canvas or Script Overlay Panel, cannot be found through Go.
    /// </summary>
    static GameObject Go(string name) => GameObject.Find(name);
    /// <summary>
    /// If no active object has this name, Go returns null and this line throws a
    /// NullReferenceException.
    /// </summary>
    static Text TextOf(string name) => Go(name).GetComponent<Text>();
    /// <summary>
    /// Transform.Find also finds inactive children, but the "World" + n parent itself must be
    /// active for Go to find it.
    /// </summary>
    static GameObject Cam(int world) => Go("World" + world).transform.Find("Camera").gameObject;
    static AudioClip Clip(string name) => Resources.Load<AudioClip>("Sounds/" + name);
    /// <summary>
    /// Each call adds another Animator to the Loading Canvas that Stage built.
    /// </summary>
    static Animator LoadingAnim() => Add<Animator>(Go("Loading Canvas"));

    /// <summary>An in-game guide (GuidePanel) of two pages with its Guide Prev/Next/Done Buttons, hidden until its manager opens it.</summary>
    static GameObject Guide(string name)
    {
        // A Guide Canvas already in the scene is reused, so a stage's two guides share one canvas.
        // Only the first call creates it.
        Transform canvas = (Go("Guide Canvas") ?? Ui("Guide Canvas", null, typeof(Canvas))).transform;
        GameObject go = Ui(name, canvas, typeof(Image), typeof(GuidePanel));
        var guide = go.GetComponent<GuidePanel>();
        guide.panelList = new List<GameObject>();
        // There are exactly two pages, named "Guide Page 1" and "Guide Page 2". Each is hidden
        // right after it is added, at index i - 1.
        for (int i = 1; i <= 2; i++)
        {
            guide.panelList.Add(Ui("Guide Page " + i, go.transform, typeof(Image)));
            guide.panelList[i - 1].SetActive(false);
        }
        // Press makes a button carrying its own AudioSource and wires its click to a GuidePanel
        // method. The next lines read those AudioSources back into the guide.
        GameObject Press(string button, UnityAction onClick)
        {
            GameObject b = Ui("Guide " + button + " Button", go.transform, typeof(Image), typeof(Button), typeof(AudioSource));
            b.GetComponent<Button>().onClick.AddListener(onClick);
            return b;
        }
        (guide.prevButton, guide.nextButton, guide.doneButton) =
            (Press("Prev", guide.OnPrevButtonClicked), Press("Next", guide.OnNextButtonClicked), Press("Done", guide.OnDoneButtonClicked));
        (guide.prevASRC, guide.nextASRC, guide.doneASRC) =
            (guide.prevButton.GetComponent<AudioSource>(), guide.nextButton.GetComponent<AudioSource>(), guide.doneButton.GetComponent<AudioSource>());
        // The guide panel starts hidden, which is why Go cannot find it by name afterwards.
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The "Blinking ASRC" object is created only if no active object with that name exists, so
    /// every BlinkingManager in the scene uses one audio source.
    /// </summary>
    static BlinkingManager Blinks(GameObject holder, List<BlinkingObject> list)
    {
        if (Go("Blinking ASRC") == null) Obj("Blinking ASRC", null, typeof(AudioSource));
        BlinkingManager blinking = Add<BlinkingManager>(holder);
        blinking.blinkingObjectList = list;
        return blinking;
    }
    /// <summary>
    /// Each blink toggles its target three times, 0.1 s on and 0.1 s off, after the given delay. A
    /// null sound leaves the clip null instead of loading one.
    /// </summary>
    static BlinkingObject Blink(string target, float delay, int eventIndex, string sound = null) => new BlinkingObject
    {
        target = Go(target), delay = delay, count = 3, activeTime = 0.1f, inactiveTime = 0.1f, eventIndex = eventIndex,
        sound = sound == null ? null : Clip(sound),
    };
    // The intro turns the views, the shelf and then the script panel on; the script panel's event (1) ends it.
    static List<BlinkingObject> Intro() => new List<BlinkingObject>
        { Blink("Viewport Panel", 0.2f, 0), Blink("Item Shelf", 0.6f, 0, "blink_on"), Blink("Script Panel", 1f, 1) };
    // The outro turns them off again; the script panel's event ends the stage.
    static List<BlinkingObject> Outro(int lastEvent) => new List<BlinkingObject>
        { Blink("Item Shelf", 0.2f, 0), Blink("Viewport Panel", 0.4f, 0, "blink_off"), Blink("Script Panel", 0.8f, lastEvent) };
}
