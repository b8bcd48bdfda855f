// The midnight interludes StageM0{day} and the ending scene, built from what MidnightManager, its panels, events
// and the ending's scripts look up by name or take in fields. Canvases are in pixels around the screen's centre.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    static partial void AddMidnightScenes()
    {
        // A day's midnight leads to that day's first stage (StageStatus, PlayPanel).
        builders["StageM01"] = () => Midnight(1, false, "");
        // Days 2 and 3 name a sort file for the interactable text.
        builders["StageM02"] = () => Midnight(2, false, "StageM02-Sort");
        // Day 3 adds an event whose guide panel, hidden at start, sits on the midnight canvas that
        // Midnight has just built.
        builders["StageM03"] = () =>
        {
            MidnightManager m = Midnight(3, false, "StageM03-Sort");
            m.midnightEvent = Add<StageM03Event>(Obj("Midnight Event"));
            ((StageM03Event)m.midnightEvent).panel = Hidden(Ui("Guide Panel", m.midnightCanvas.transform, typeof(Animator)));
        };
        // Day 4's event gets the scene's mist, a hidden heartbeat and a red rage colour; day 8
        // below is built the same way.
        builders["StageM04"] = () =>
        {
            MidnightManager m = Midnight(4, false, "");
            StageM04Event e = Add<StageM04Event>(Obj("Midnight Event"));
            (e.mist, e.heartbeat, e.mistRageColor) = (m.mist, Heartbeat(), new Color(0.8f, 0.1f, 0.1f));
            m.midnightEvent = e;
        };
        // The camera is looked up by name, so this must run after Midnight has created "Midnight
        // Camera". Its glitch effect is added disabled.
        builders["StageM05"] = () =>
        {
            MidnightManager m = Midnight(5, false, "");
            StageM05Event e = Add<StageM05Event>(Obj("Midnight Event"));
            e.mainCam = GameObject.Find("Midnight Camera").GetComponent<Camera>();
            Add<GlitchEffect>(e.mainCam.gameObject).enabled = false;
            e.memory = Hidden(Obj("Memory", null, typeof(StageM05Memory)));
            (e.memory.GetComponent<StageM05Memory>().mainCam, e.memory.GetComponent<StageM05Memory>().memory) = (e.mainCam, e.memory);
            m.midnightEvent = e;
        };
        // Days 6 and 8 are the only wipeable midnights here.
        builders["StageM06"] = () =>
        {
            MidnightManager m = Midnight(6, true, "");
            m.midnightEvent = Add<StageM06Event>(Obj("Midnight Event"));
            ((StageM06Event)m.midnightEvent).panel = Hidden(Ui("Guide Panel", m.midnightCanvas.transform, typeof(Animator)));
        };
        builders["StageM08"] = () =>
        {
            MidnightManager m = Midnight(8, true, "");
            StageM08Event e = Add<StageM08Event>(Obj("Midnight Event"));
            (e.mist, e.heartbeat, e.mistRageColor) = (m.mist, Heartbeat(), new Color(0.8f, 0.1f, 0.1f));
            m.midnightEvent = e;
        };
        // Where Stage807 leads once its script ends (its nextStageName); the code names no ending scene.
        builders["Ending"] = EndingScene;
    }

    /// <summary>
    /// Same as Off: it hides the object and returns it.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// A hidden object holding the heartbeat script, an audio source and an Animator. Each event
    /// that uses it gets a new one.
    /// </summary>
    static GameObject Heartbeat() => Hidden(Obj("Heartbeat", null, typeof(HeartbeatSound), typeof(AudioSource), typeof(Animator)));

    /// <summary>
    /// Builds what every midnight shares and returns the manager, so each day's builder can attach
    /// its own event to it.
    /// </summary>
    static MidnightManager Midnight(int day, bool wipeable, string sortFile)
    {
        var camera = Obj("Midnight Camera", null, typeof(Camera), typeof(Animator)).GetComponent<Camera>();
        (camera.orthographic, camera.orthographicSize) = (true, Screen.height / 2f);
        camera.transform.position = new Vector3(0f, 0f, -10f);

        MidnightManager m = Add<MidnightManager>(Obj("Midnight Manager"));
        (m.zoomInTextFile, m.interactableTextFile, m.isWipeable, m.nextScene) = ("StageM0" + day, sortFile, wipeable, "Stage" + day + "01");
        (m.mistBrightColor, m.mistDarkColor) = (new Color(0.9f, 0.9f, 1f), new Color(0.2f, 0.2f, 0.3f));
        m.mist = Obj("Midnight Mist", null, typeof(ParticleSystem), typeof(MidnightMist));
        m.midnightCanvas = Ui("Midnight Canvas", null, typeof(Canvas)).GetComponent<Canvas>();
        ((RectTransform)m.midnightCanvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        // The day panel starts hidden.
        Hidden(Ui("Day Panel", m.midnightCanvas.transform, typeof(Animator), typeof(DayText)));

        // Puts the AudioSource first, followed by any extra component types.
        AudioSource Asrc(string name, params Type[] more) => Obj(name, null, more.Prepend(typeof(AudioSource)).ToArray()).GetComponent<AudioSource>();
        m.bgmASRC = Asrc("BGM ASRC", typeof(Animator));
        (m.darkenASRC, m.brightenASRC, m.accepetedASRC) = (Asrc("Darken ASRC"), Asrc("Brighten ASRC"), Asrc("Accepted ASRC"));
        (m.hangerASRC, m.buttonASRC) = (Asrc("Hanger ASRC"), Asrc("Button ASRC"));
        Asrc("Wiped ASRC");
        (m.hangerOnSound, m.hangerOffSound) = (new AudioClip { name = "Hanger On" }, new AudioClip { name = "Hanger Off" });

        m.midnightButtonCanvas = Ui("Midnight Button Canvas", null, typeof(Canvas));
        m.homeButton = Ui("Home Button", m.midnightButtonCanvas.transform, typeof(Button)).GetComponent<Button>();
        m.skipButton = Ui("Skip Button", m.midnightButtonCanvas.transform, typeof(Button)).GetComponent<Button>();
        // Both buttons pass 0f when clicked.
        m.homeButton.onClick.AddListener(() => m.OnHomeClicked(0f));
        m.skipButton.onClick.AddListener(() => m.OnSkipClicked(0f));
        HomeCanvas("Midnight", typeof(MidnightHomeOverlayPanel));

        // Prefabs: lines start hidden and are shown at their times.
        GameObject zoom = Hidden(Ui("Zoom In Text", null, typeof(Text), typeof(Animator), typeof(ZoomInText)));
        m.zoomInTextPrefab = StubHost.MakePrefab(zoom);

        GameObject wipe = Hidden(Ui("Wipeable Panel", null, typeof(WipeablePanel), typeof(AudioSource), typeof(Animator)));
        WipeablePanel wp = wipe.GetComponent<WipeablePanel>();
        (wp.wipeableText, wp.ASRC, wp.anim) = (Ui("Wipeable Text", wipe.transform, typeof(Text)), wipe.GetComponent<AudioSource>(), wipe.GetComponent<Animator>());
        m.wipeableTextPrefab = StubHost.MakePrefab(wipe);

        GameObject sort = Hidden(Ui("Interactable Panel", null, typeof(InteractablePanel)));
        sort.GetComponent<InteractablePanel>().interactableText = Ui("Interactable Text", sort.transform, typeof(Text), typeof(Animator));
        m.interactableTextPrefab = StubHost.MakePrefab(sort);

        // Shelves of one to four hangers, 250 px apart down the middle of the screen.
        GameObject hanger = Hidden(Ui("Hanger", null, typeof(BoxCollider2D), typeof(Animator), typeof(InteractableTextHanger)));
        (hanger.tag, hanger.GetComponent<BoxCollider2D>().size) = ("HANGER", new Vector2(500f, 120f));
        StubHost.MakePrefab(hanger);
        m.shelfPrefabArray = new GameObject[4];
        for (int n = 1; n <= 4; n++)
        {
            InteractableTextShelf shelf = Add<InteractableTextShelf>(Ui("Shelf " + n));
            // Each shelf's hangerPrefab is the hidden hanger object itself.
            shelf.hangerPrefab = hanger;
            // Hangers are centred vertically, 250 apart: y = (n - 1) · 125 - i · 250. One hanger
            // sits at 0, three at 250, 0 and -250, and four at 375, 125, -125 and -375.
            shelf.hangerPointArray = Enumerable.Range(0, n).Select(i =>
            {
                Transform point = Ui("Hanger Point " + (i + 1), shelf.transform).transform;
                point.localPosition = new Vector3(0f, (n - 1) * 125f - i * 250f, 0f);
                return point;
            }).ToArray();
            // Slot n - 1 holds the shelf with n hangers.
            m.shelfPrefabArray[n - 1] = StubHost.MakePrefab(shelf.gameObject);
        }
        return m;
    }

    // "<prefix> Home Canvas" with its home panel (OK and cancel buttons) and the overlay that closes it.
    static void HomeCanvas(string prefix, Type overlay)
    {
        Transform canvas = Ui(prefix + " Home Canvas", null, typeof(Canvas)).transform;
        GameObject panel = Hidden(Ui(prefix + " Home Panel", canvas));
        // Both buttons sit inside the hidden home panel.
        Ui("HOME_PANEL_OK_BTN", panel.transform, typeof(Button));
        Ui("HOME_PANEL_HOME_CANCEL_BTN", panel.transform, typeof(Button));
        Hidden(Ui(prefix + " Home Overlay Panel", canvas, overlay));
    }

    /// <summary>
    /// Builds the ending: home canvas, caption insertions, four world cameras and the email event.
    /// </summary>
    static void EndingScene()
    {
        EndingManager ending = Add<EndingManager>(Obj("Ending Manager"));
        ending.buttonASRC = Obj("Button ASRC", null, typeof(AudioSource)).GetComponent<AudioSource>();
        HomeCanvas("Ending", typeof(EndingHomeOverlayPanel));

        // Captions: two insertions, each shown when the timeline turns it on (send NAME SetActive true).
        EndingInsertionManager insertions = Add<EndingInsertionManager>(Obj("Ending Insertion Manager"));
        insertions.fileNameList = new List<string> { "Ending-Insertion1", "Ending-Insertion2" };
        GameObject caption = Hidden(Ui("Zoom In Text", null, typeof(Text), typeof(Animator), typeof(ZoomInText)));
        // The font size is set on the template before it becomes the prefab.
        caption.GetComponent<Text>().fontSize = 60;
        insertions.zoomInTextPrefab = StubHost.MakePrefab(caption);
        Canvas insertionCanvas = Ui("Insertion Canvas", null, typeof(Canvas)).GetComponent<Canvas>();
        // Two hidden insertions, with index 0 and 1, both pointing at the same manager and canvas.
        for (int i = 0; i < 2; i++)
        {
            EndingInsertion e = Add<EndingInsertion>(Hidden(Obj("Ending Insertion " + (i + 1))));
            (e.manager, e.insertionCanvas, e.index) = (insertions, insertionCanvas, i);
        }

        // The last day's views: the 3D view's camera blurs near its target angle; input comes on after the email.
        Transform mainCanvas = Ui("Main Canvas", null, typeof(Canvas)).transform;
        ((RectTransform)mainCanvas).sizeDelta = new Vector2(1080f, 1920f);
        ((RectTransform)Ui("Viewport Panel", mainCanvas).transform).sizeDelta = new Vector2(1040f, 1040f);
        Obj("Focus");
        // Four worlds, each with a child named "Camera". World1's camera is perspective; the other
        // three are orthographic.
        for (int w = 1; w <= 4; w++)
        {
            Camera cam = Obj("Camera", Obj("World" + w).transform, typeof(Camera)).GetComponent<Camera>();
            cam.orthographic = w > 1;
        }
        // The path picks World1's camera from among the four same-named cameras.
        Transform camera1 = GameObject.Find("World1/Camera").transform;
        // The camera is raised by 10 · sin 40°, about 6.43, and set 10 back on z.
        camera1.localPosition = new Vector3(0f, 10f * Mathf.Sin(40f * Mathf.Deg2Rad), -10f);
        LastDayCameraManager lastDay = Add<LastDayCameraManager>(camera1.gameObject);
        (lastDay.targetAngle, lastDay.affectBothSides, lastDay.effectMode) = (-45f, true, LastDayEffectMode.Cosine);
        lastDay.blurOpt = Add<BlurOptimized>(camera1.gameObject);
        // The blur starts disabled, so Show prints "BlurOptimized=off" until the camera manager
        // turns it on.
        lastDay.blurOpt.enabled = false;

        // Because the email manager carries a PlayableDirector, "send Email_Event_Manager Stop"
        // stops that director through Player.Command.
        EmailEventManager email = Add<EmailEventManager>(Obj("Email Event Manager", null, typeof(PlayableDirector)));
        email.emailCanvas = Ui("Email Canvas", null, typeof(Canvas));
        email.emailContextText = Add<EmailContextText>(Ui("Email Context Text", email.emailCanvas.transform, typeof(Text)));
        email.emailContextFileName = "Ending-Email";
        // The touch input object and the in-game canvas both start hidden.
        email.inputMode = Hidden(Obj("Input Mode", null, typeof(ScreenTouch), typeof(Viewport)));
        email.inGameObjects = new[] { Hidden(Ui("In-Game Canvas", null, typeof(Canvas))) };
        // Post-processing starts disabled; bloom is added at intensity 0.6.
        email.postProcessLayer = Add<PostProcessLayer>(camera1.gameObject);
        email.postProcessLayer.enabled = false;
        email.bloomOptimized = Add<BloomOptimized>(camera1.gameObject);
        email.bloomOptimized.intensity = 0.6f;
    }
}
