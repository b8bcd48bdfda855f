// The small parts' scenes: screen-relative layout on a tablet-shaped screen, the developer tools, the Cinemachine parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using Cinemachine.Timeline;
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// These three scenes test single parts rather than stages.
    /// </summary>
    static partial void AddSmallParts()
    {
        builders["Layout"] = LayoutScene;
        builders["Tools"] = ToolsScene;
        builders["Cinemachine"] = CinemachineScene;
    }

    /// <summary>
    /// The value is rounded to three decimals, and adding 0.0 turns a negative zero into plain
    /// zero. The "0.###" format drops trailing zeros and always uses '.', so 1.23456 gives "1.235"
    /// and -0.0001 gives "0".
    /// </summary>
    internal static string N(float f) => (Math.Round(f, 3) + 0.0).ToString("0.###", CultureInfo.InvariantCulture);
    /// <summary>
    /// V prints a vector as "(x, y, z)", with each part formatted by N.
    /// </summary>
    internal static string V(Vector3 v) => "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")";

    // 1.5 times the base width and 1.125 times its height.
    static void LayoutScene()
    {
        // With this 1620x2160 screen the width-to-height ratio is 0.75, against 0.5625 for Stage's
        // 1080x1920 screen.
        Screen.width = 1620;
        Screen.height = 2160;
        Transform canvas = Ui("Layout Canvas", null, typeof(Canvas)).transform;
        // The report holds lambdas rather than strings, so each value is read when SmallReport
        // prints, after the components have had the chance to change it.
        var report = new List<Func<string>>();

        // In SCALE mode the size seeds localScale. Otherwise it seeds sizeDelta. The report then
        // reads back only the field that the mode works on.
        void Sized(string name, ResizeMode mode, Direction direction, bool keepRatio, float multiplier, Vector2 size)
        {
            RectTransform rt = (RectTransform)Ui(name, canvas).transform;
            if (mode == ResizeMode.SCALE) rt.localScale = new Vector3(size.x, size.y, 1f); else rt.sizeDelta = size;
            RelativeSizedRect r = Add<RelativeSizedRect>(rt.gameObject);
            (r.mode, r.direction, r.keepRatio, r.multiplier) = (mode, direction, keepRatio, multiplier);
            report.Add(() => name + (mode == ResizeMode.SCALE ? ": scale=" + V(rt.localScale) : ": size=" + V(rt.sizeDelta)));
        }
        // The five cases cover both modes, each direction, keepRatio on and off, and a multiplier
        // of 0.5 against 1.
        Sized("Scale Both", ResizeMode.SCALE, Direction.BOTH, false, 1f, new Vector2(1f, 1f));
        Sized("Scale Keep Ratio", ResizeMode.SCALE, Direction.BOTH, true, 1f, new Vector2(2f, 2f));
        Sized("Scale Width Half", ResizeMode.SCALE, Direction.WIDTH, false, 0.5f, new Vector2(1f, 1f));
        Sized("Delta Both Half", ResizeMode.DELTA, Direction.BOTH, false, 0.5f, new Vector2(200f, 160f));
        Sized("Delta Height Keep Ratio", ResizeMode.DELTA, Direction.HEIGHT, true, 1f, new Vector2(200f, 100f));

        // Every positioned rect starts at (100, 200), so the logged positions show only what
        // RelativePositionedRect changed.
        void Positioned(string name, bool ratio, MinMaxSetting minmax, Direction direction, float multiplier)
        {
            RectTransform rt = (RectTransform)Ui(name, canvas).transform;
            rt.anchoredPosition = new Vector2(100f, 200f);
            RelativePositionedRect r = Add<RelativePositionedRect>(rt.gameObject);
            (r.useRatioXoverY, r.minmax, r.direction, r.multiplier) = (ratio, minmax, direction, multiplier);
            report.Add(() => name + ": position=" + V(rt.anchoredPosition));
        }
        // These four cases combine ratio on or off with HIGHER_THAN_ONE or LOWER_THAN_ONE. One of
        // them limits the change to the width at half strength.
        Positioned("Aspect Higher", true, MinMaxSetting.HIGHER_THAN_ONE, Direction.BOTH, 1f);
        Positioned("Aspect Lower", true, MinMaxSetting.LOWER_THAN_ONE, Direction.BOTH, 1f);
        Positioned("Linear Higher Width Half", false, MinMaxSetting.HIGHER_THAN_ONE, Direction.WIDTH, 0.5f);
        Positioned("Linear Lower", false, MinMaxSetting.LOWER_THAN_ONE, Direction.BOTH, 1f);

        // SizedText sets the font size and line spacing first, then records both for the report.
        void SizedText(string name, int fontSize, float lineSpacing, bool withSpacing, float multiplier)
        {
            Text text = Ui(name, canvas, typeof(Text)).GetComponent<Text>();
            (text.fontSize, text.lineSpacing) = (fontSize, lineSpacing);
            RelativeSizedText r = Add<RelativeSizedText>(text.gameObject);
            (r.lineSpacing, r.multiplier) = (withSpacing, multiplier);
            report.Add(() => name + ": fontSize=" + text.fontSize + " lineSpacing=" + N(text.lineSpacing));
        }
        // One case scales the line spacing as well at half strength. The other scales only the
        // font size.
        SizedText("Text With Spacing Half", 20, 1.2f, true, 0.5f);
        SizedText("Text Size Only", 33, 1f, false, 1f);

        // SmallReport logs these lines on its first Update.
        Add<SmallReport>(Obj("Report")).lines = report;
    }

    static void ToolsScene()
    {
        var report = new List<Func<string>>();

        // CameraTest turns once toward its target.
        CameraTest cameraTest = Add<CameraTest>(Obj("Test Camera", null, typeof(Camera)));
        // The look target sits at (10, 0, 10).
        cameraTest.target = Obj("Look Target").transform;
        cameraTest.target.position = new Vector3(10f, 0f, 10f);
        cameraTest.lookat = true;
        report.Add(() => "Test Camera: rotation=" + V(cameraTest.transform.eulerAngles) + " lookat=" + cameraTest.lookat);

        // Collider2DTest reads the World2 view's camera; a World3 piece lies under the same point.
        GameObject world2 = Obj("World2");
        // The World2 camera is orthographic and stands 10 units back on z, looking at the origin.
        Camera world2Cam = Obj("Camera", world2.transform, typeof(Camera)).GetComponent<Camera>();
        world2Cam.orthographic = true;
        world2Cam.transform.position = new Vector3(0f, 0f, -10f);
        // The piece is tagged ITEM and placed on the World2 layer with a 2x2 box. The circle
        // collider at the origin is on the World3 layer, so a World2 query should pick out only
        // the rectangle.
        GameObject piece = Obj("Rectangle Overall", world2.transform, typeof(BoxCollider2D));
        (piece.tag, piece.layer) = ("ITEM", LayerMask.NameToLayer("World2"));
        piece.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        Obj("Circle Overall", null, typeof(CircleCollider2D)).layer = LayerMask.NameToLayer("World3");
        Obj("Collider2D Test", null, typeof(Collider2DTest));

        // The report reads the Pivot Test's world position after PivotTest has had the chance to
        // run.
        Transform pivot = Obj("Pivot Test", null, typeof(PivotTest)).transform;
        report.Add(() => "Pivot Test: position=" + V(pivot.position));
        Obj("Playerpref Test", null, typeof(PlayerprefTest));

        GameObject viewport = Obj("Viewport Test");
        Camera viewportCam = Obj("Camera", viewport.transform, typeof(Camera)).GetComponent<Camera>();
        viewportCam.orthographic = true;
        viewportCam.transform.position = new Vector3(0f, 0f, -10f);
        // The test point sits at (1, 2, 0) under an orthographic camera at (0, 0, -10).
        Obj("Viewport Point", viewport.transform, typeof(ViewportPositionTest)).transform.position = new Vector3(1f, 2f, 0f);

        Obj("Social Manager", null, typeof(SocialManager));

        // BlackCanvas turns on the children the scene saved off.
        GameObject black = Ui("Black Canvas", null, typeof(Canvas), typeof(BlackCanvas));
        // The Black Panel is saved inactive so that BlackCanvas has a hidden child to turn on.
        Ui("Black Panel", black.transform, typeof(Image)).SetActive(false);

        Logo logo = Add<Logo>(Obj("Logo"));
        logo.logoCube = Obj("Logo Cube", logo.transform, typeof(SpriteRenderer), typeof(Animator));
        // The report shows whether the logo cube is active and the last trigger its Animator
        // received.
        report.Add(() => "Logo Cube: active=" + logo.logoCube.activeSelf + " trigger=" + logo.logoCube.GetComponent<Animator>().lastTrigger);

        // The music lowers while the voice object is on (`send Jung_Voice SetActive true`); turning it on plays it (AudioSourceTrigger).
        AudioSource music = Obj("Background Music", null, typeof(AudioSource)).GetComponent<AudioSource>();
        // The music starts at 0.8, which is the level the report compares any later change
        // against.
        music.volume = 0.8f;
        GameObject voice = Obj("Jung Voice", null, typeof(AudioSource), typeof(AudioSourceTrigger));
        // The voice's trigger points at the voice's own AudioSource, so turning the object on
        // plays that source.
        voice.GetComponent<AudioSourceTrigger>().target = voice.GetComponent<AudioSource>();
        // The voice starts inactive. BackgroundMusic holds the voice object in jungVoiceState.
        voice.SetActive(false);
        Add<BackgroundMusic>(music.gameObject).jungVoiceState = voice;
        report.Add(() => "Background Music: volume=" + N(music.volume) + "; Jung Voice: active=" + voice.activeSelf + " playing=" + voice.GetComponent<AudioSource>().isPlaying);

        Obj("Fade Panel", null, typeof(DestroyByItself));
        // GameObject.Find misses destroyed and inactive objects alike, so "exists=False" shows
        // that the panel is gone or off.
        report.Add(() => "Fade Panel: exists=" + (GameObject.Find("Fade Panel") != null));

        // FPSCounter's notice comes through the Cloud Canvas prefab that Scenes.Main.cs registers.
        FPSCounter fps = Add<FPSCounter>(Ui("FPS Counter", null, typeof(Canvas)));
        fps.counterText = Ui("FPS Text", fps.transform, typeof(Text)).GetComponent<Text>();
        // Unity's overloaded == makes a destroyed component compare equal to null, so this line
        // reports whether the counter still exists.
        report.Add(() => "FPS Counter: exists=" + (fps != null));

        Add<SmallReport>(Obj("Report")).lines = report;
    }

    // A timeline's director bound to two virtual cameras; the example builds a track over them.
    static void CinemachineScene()
    {
        // SetReferenceValue maps the exposed names "close" and "wide" to the two virtual cameras
        // in the director's reference table.
        PlayableDirector director = Obj("Timeline", null, typeof(PlayableDirector)).GetComponent<PlayableDirector>();
        director.SetReferenceValue("close", Obj("Close Up Camera", null, typeof(CinemachineVirtualCameraBase)).GetComponent<CinemachineVirtualCameraBase>());
        director.SetReferenceValue("wide", Obj("Wide Camera", null, typeof(CinemachineVirtualCameraBase)).GetComponent<CinemachineVirtualCameraBase>());
        Add<CinemachineExample>(Obj("Cinemachine Example")).director = director;
    }
}

/// <summary>Logs its lines on the first frame, and again on `send Report Print`.</summary>
public class SmallReport : MonoBehaviour
{
    /// <summary>
    /// Each entry is evaluated on every Print call, so the same list can report new values each
    /// time.
    /// </summary>
    public List<Func<string>> lines = new List<Func<string>>();
    bool printed;
    /// <summary>
    /// Update prints only once, because Print sets printed. Later reports need an explicit Print
    /// call.
    /// </summary>
    void Update() { if (!printed) Print(); }
    public void Print()
    {
        // printed is set before logging, so a line that throws still stops Update from printing
        // again.
        printed = true;
        foreach (Func<string> line in lines) Debug.Log(line());
    }
}

/// <summary>Calls the Cinemachine parts and logs what they give.</summary>
public class CinemachineExample : MonoBehaviour
{
    public PlayableDirector director;

    /// <summary>
    /// These helpers reuse Scenes' number and vector formatting. Q adds the fourth component, w.
    /// </summary>
    static string N(float f) => Scenes.N(f);
    static string V(Vector3 v) => Scenes.V(v);
    static string Q(Quaternion q) => "(" + N(q.x) + ", " + N(q.y) + ", " + N(q.z) + ", " + N(q.w) + ")";

    void Start()
    {
        // A track with a shot for each camera the director binds, and one bound to nothing.
        var track = new CinemachineTrack();
        // The shots bind to the exposed names "close", "wide" and "unbound". The director has no
        // reference for "unbound", so that shot resolves to no camera.
        foreach (string id in new[] { "close", "wide", "unbound" })
            ((CinemachineShot)track.CreateClip<CinemachineShot>().asset).VirtualCamera.exposedName = id;
        PlayableGraph graph = PlayableGraph.Create();
        // With the director as resolver, the graph looks up the shots' exposed names in the
        // director's reference table.
        graph.SetResolver(director);
        // The mixer is created with three inputs, one for each clip.
        Playable mixer = track.CreateTrackMixer(graph, gameObject, 3);
        Debug.Log("clips: " + string.Join(", ", track.GetClips().Select(c => c.displayName)));
        Debug.Log("mixer: " + mixer.GetPlayableType().Name + " with " + mixer.GetInputCount() + " inputs");

        Quaternion half = UnityQuaternionExtensions.SlerpWithReferenceUp(Quaternion.identity, Quaternion.Euler(0f, 90f, 0f), 0.5f, Vector3.up);
        Debug.Log("SlerpWithReferenceUp(0, 90 yaw, 0.5): euler=" + V(half.eulerAngles));
        // The quaternion (0, 0, 0, 2) has magnitude 2, so normalizing it should give (0, 0, 0, 1).
        Debug.Log("Normalized(0, 0, 0, 2) = " + Q(new Quaternion(0f, 0f, 0f, 2f).Normalized()));
        // Yawing 90 degrees about up turns the forward axis toward +x.
        Quaternion facingX = Quaternion.Euler(0f, 90f, 0f);
        Vector2 rot = facingX.GetCameraRotationToTarget(new Vector3(0f, 1f, 1f), Vector3.up);
        Debug.Log("GetCameraRotationToTarget(facing +x, toward (0, 1, 1)) = pitch " + N(rot.x) + ", yaw " + N(rot.y));
        // Applying the pitch and yaw just computed should bring the forward direction to point
        // toward (0, 1, 1).
        Debug.Log("ApplyCameraRotation: forward=" + V(facingX.ApplyCameraRotation(rot, Vector3.up) * Vector3.forward));
        // Inflating by (1, 1) moves each edge out by one unit, so (0, 0, 10, 4) becomes (-1, -1,
        // 12, 6).
        Rect r = new Rect(0f, 0f, 10f, 4f).Inflated(new Vector2(1f, 1f));
        Debug.Log("Inflated((0, 0, 10, 4), (1, 1)) = (" + N(r.x) + ", " + N(r.y) + ", " + N(r.width) + ", " + N(r.height) + ")");
    }
}
