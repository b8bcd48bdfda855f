// The player: plays Unity's part. It builds a scene by name, runs frames and feeds input from commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Prints the usage line and returns when no scene is given. Otherwise the first argument names
    /// the scene to load, and the optional second argument is a file of commands; without it,
    /// commands come from standard input until it ends.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: <scene> [command file]; scenes: " + string.Join(", ", Scenes.Names));
            return;
        }
        // Routes the host's log output to the console, so game logs and command output appear in
        // the order they happen.
        StubHost.OnLog = Console.WriteLine;
        Start(args[0]);
        // The reader is never closed; the program ends when the input runs out.
        TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
        for (string line; (line = input.ReadLine()) != null;)
        {
            // Skips blank lines and lines whose first non-space character is '#', so command files
            // can hold comments. Each kept line is echoed with a "> " prefix before its output.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try { foreach (string output in Command(line)) Console.WriteLine(output); }
            catch (Exception e) { Console.WriteLine(e is ArgumentException ? e.Message : e.ToString()); } // as Unity's console logs it
        }
    }

    /// <summary>Loads the scene by name, as Unity loads the first scene.</summary>
    public static void Start(string scene, Action<string> build = null)
    {
        // Resets the host before the builder and scene list are set, so a second Start does not
        // inherit objects or settings from the first. A caller may pass its own builder in place
        // of Scenes.Build.
        StubHost.Reset();
        StubHost.SceneBuilder = build ?? Scenes.Build;
        StubHost.BuildScenes = Scenes.Names.ToList();
        StubHost.LoadScene(scene);
        // Runs one frame once the scene is loaded, so the first command finds a scene that has
        // already had a frame.
        StubHost.Frame();
    }

    /// <summary>Runs one command and returns what it shows.</summary>
    public static List<string> Command(string line)
    {
        // Splits on spaces and drops empty entries, so repeated spaces between words do not count.
        // The line must not be blank, because a[0] is read next; Main filters out blank lines
        // before calling.
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var shown = new List<string>();
        // Parses numbers with the invariant culture, so "0.5" reads the same in every locale; a
        // bad number throws FormatException, which Main prints in full.
        float F(int i) => float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (a[0])
        {
            // "wait 2" passes two seconds and frames of 1/60 s; "wait 2 0.1" uses 0.1 s frames
            // instead.
            case "wait": StubHost.Run(F(1), a.Length > 2 ? F(2) : 1f / 60f); break; // wait S [frame seconds]
            // The key name must match a KeyCode member exactly; otherwise Enum.Parse throws an
            // ArgumentException, and Main prints only its message. The key is recorded as released
            // and one frame runs.
            case "key": Input.keysUp.Add(Enum.Parse<KeyCode>(a[1])); StubHost.Frame(); break;
            case "click": Click(Named(a, 1)); break;
            // The last four tokens are the start and end points, and the words before them are the
            // name: "drag Day Scroll View 500 800 100 800" drags "Day Scroll View" from (500, 800)
            // to (100, 800).
            case "drag": Drag(Named(a, 1, 4), Floats(a, a.Length - 4)); break;
            case "touch": Touch(Floats(a, 1)); break;
            // Pinch is the same as touch with two fingers, eight numbers in all.
            case "pinch": Touch(Floats(a, 1)); break;
            case "send":
                // The target name must be one token, so underscores stand for spaces: "send
                // Email_Event_Manager Stop" targets "Email Event Manager".
                GameObject target = Find(a[1].Replace('_', ' '));
                // An activation track, a timeline reaching its end, else an animation or inspector event.
                if (a[2] == "SetActive") target.SetActive(a[3] == "true");
                else if (a[2] == "Stop" && target.GetComponent<UnityEngine.Playables.PlayableDirector>() is var director && director != null) director.Stop();
                else target.SendMessage(a[2], a.Length > 3 ? Arg(a[3]) : null);
                // One frame runs after any send, so effects of the message show up in a following
                // "show".
                StubHost.Frame();
                break;
            // Every word after "show" makes up the name, so names with spaces need no underscores
            // here.
            case "show": shown.Add(Show(Find(string.Join(" ", a.Skip(1))))); break;
            case "prefs":
                shown.AddRange(PlayerPrefs.All.Select(p => p.Key + " = " + p.Value));
                // Lists the raw PlayerPrefs first, then the stage list stored under the stage-info
                // key, decoded into StageInfo objects. When nothing is stored there, the list is
                // treated as empty.
                List<StageInfo> stages = SaveAndLoad.LoadDeserializedList<StageInfo>(SaveAndLoad.STAGE_INFO_LIST_KEY) ?? new List<StageInfo>();
                shown.AddRange(stages.Select(s => "stage " + s.GetStageName() + " cleared=" + s.GetIsCleared() + " time=" + s.GetClearTime()
                    + " used=" + s.GetUsedItemNum() + "/" + s.GetTotalItemNum()));
                break;
            default: shown.Add("unknown command: " + a[0]); break;
        }
        return shown;
    }

    /// <summary>
    /// Tries int before float, so "3" is sent as an int, "0.5" as a float, and anything else as the
    /// string itself.
    /// </summary>
    static object Arg(string s) => int.TryParse(s, out int i) ? i : float.TryParse(s, out float f) ? (object)f : s;
    static float[] Floats(string[] a, int from) => a.Skip(from).Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    // A name may hold spaces: the words between the command and its numbers.
    static GameObject Named(string[] a, int from, int numbers = 0) => Find(string.Join(" ", a.Skip(from).Take(a.Length - from - numbers)));

    /// <summary>An active object by name or path, else any object of that name; "NAME#N" is the N-th active one of that name.</summary>
    public static GameObject Find(string name)
    {
        // Only a '#' after the first character counts. With "Row 101#2", the second active object
        // named "Row 101" is returned; "#0" and counts past the end both throw.
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            return StubHost.Objects().Where(g => g.activeInHierarchy && g.name == name.Substring(0, hash)).ElementAtOrDefault(n - 1)
                ?? throw new ArgumentException("no object named " + name);
        // An active object is searched first, by name or path. If none is found, any object with
        // that exact name is used, including inactive ones, so hidden panels can still be shown or
        // sent messages.
        return GameObject.Find(name) ?? StubHost.Objects().FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object named " + name);
    }

    public static void Click(GameObject go)
    {
        StubHost.Frame(); // as in Unity, a tap comes in a frame after the one that showed its target
        // Uses the same screen point for position and pressPosition, as a tap that does not move.
        var data = new PointerEventData { position = ScreenPoint(go), pressPosition = ScreenPoint(go) };
        foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data); // a tap enters, presses, releases, leaves
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        foreach (var h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
        // Invokes onClick apart from the pointer handlers, and only when the button is
        // interactable and active, so disabled buttons ignore taps as they would in Unity.
        Button button = go.GetComponent<Button>();
        if (button != null && button.interactable && button.isActiveAndEnabled) button.onClick.Invoke();
        // A second frame lets the reactions to the click run before the next command.
        StubHost.Frame();
    }

    // Where a UI object stands on the screen: its world point through the camera that draws its layer.
    static Vector2 ScreenPoint(GameObject go)
    {
        // Prefers Camera.main, then the first camera found among the host's objects. With no
        // camera at all, every UI point is (0, 0).
        Camera cam = Camera.main ?? StubHost.Objects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>
    /// The number of interpolated steps used by Drag and Touch.
    /// </summary>
    const int Steps = 10;
    static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * t;

    /// <summary>
    /// Expects four numbers: from x, from y, to x, to y. Press and begin-drag happen at the start
    /// point, then one frame runs.
    /// </summary>
    public static void Drag(GameObject go, float[] p)
    {
        Vector2 from = new Vector2(p[0], p[1]), to = new Vector2(p[2], p[3]);
        var data = new PointerEventData { position = from, pressPosition = from };
        foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        StubHost.Frame();
        for (int i = 1; i <= Steps; i++)
        {
            // Starts at i = 1, so the first OnDrag has already moved one tenth of the way. From
            // (0, 0) to (100, 0), the drags land at 10, 20, …, 100, each followed by a frame;
            // end-drag and release both report the final point.
            data.position = Lerp(from, to, i / (float)Steps);
            foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
            StubHost.Frame();
        }
        foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        StubHost.Frame();
    }

    /// <summary>Fingers on the screen: each finger is four numbers, from (x, y) to (x, y); frames Began, Moved, Ended.</summary>
    public static void Touch(float[] p)
    {
        // Each finger takes four numbers; leftover numbers past a multiple of four are ignored.
        // Step 0 reads p[0] and p[1], so at least one full finger is expected.
        int fingers = p.Length / 4;
        // Twelve frames: step 0 is Began, steps 1–10 are Moved, and step 11 is Ended.
        for (int step = 0; step <= Steps + 1; step++)
        {
            // The touch list is rebuilt every step, so each frame holds only the current fingers.
            Input.touches.Clear();
            for (int f = 0; f < fingers; f++)
            {
                Vector2 from = new Vector2(p[f * 4], p[f * 4 + 1]), to = new Vector2(p[f * 4 + 2], p[f * 4 + 3]);
                Vector2 at = Lerp(from, to, Math.Min(step, Steps) / (float)Steps);
                // Delta is the move from the previous step. From (0, 0) to (100, 0): step 0 is at
                // 0 with delta 0, steps 1–10 move 10 each, and step 11 ends at 100, still
                // reporting delta 10, because both indices are capped at 10.
                Vector2 before = Lerp(from, to, Math.Max(0, Math.Min(step, Steps) - 1) / (float)Steps);
                TouchPhase phase = step == 0 ? TouchPhase.Began : step > Steps ? TouchPhase.Ended : TouchPhase.Moved;
                Input.touches.Add(new UnityEngine.Touch { fingerId = f, position = at, deltaPosition = at - before, phase = phase });
            }
            // Mouse button 0 is pressed only on the first frame, at the first finger's start
            // point, so mouse-reading scripts also see the touch begin.
            if (step == 0) { Input.mouseDown.Add(0); Input.mousePosition = new Vector3(p[0], p[1]); }
            StubHost.Frame();
        }
        // One last frame with no touches, so scripts see the fingers gone.
        Input.touches.Clear();
        StubHost.Frame();
    }

    /// <summary>
    /// Builds one status line. Each part is added only when the object has the matching component,
    /// so the line shows only what applies to that object.
    /// </summary>
    public static string Show(GameObject go)
    {
        string s = go.name + ": active=" + go.activeInHierarchy;
        Text text = go.GetComponent<Text>();
        // Shows fontStyle only when it is not Normal, which keeps plain texts short.
        if (text != null) s += " text=\"" + text.text + "\" fontSize=" + text.fontSize + (text.fontStyle != FontStyle.Normal ? " fontStyle=" + text.fontStyle : "");
        // Shows size only when sizeDelta is not zero.
        if (go.transform is RectTransform rect) s += " pos=" + rect.anchoredPosition + (rect.sizeDelta.sqrMagnitude > 0f ? " size=" + rect.sizeDelta : "");
        // Prints yaw in whole degrees, and orthographic size with two decimals only for
        // orthographic cameras.
        if (go.GetComponent<Camera>() is Camera cam) s += " at=" + go.transform.localPosition + " yaw=" + go.transform.eulerAngles.y.ToString("F0")
            + (cam.orthographic ? " size=" + cam.orthographicSize.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) : "");
        if (go.GetComponent<Animator>()?.lastTrigger is string trigger) s += " trigger=" + trigger;
        if (go.GetComponent<AudioSource>() is AudioSource au) s += " playing=" + au.isPlaying + (au.lastPlayed != null ? " lastClip=" + au.lastPlayed.name : "");
        if (go.GetComponent<ParticleSystem>() is ParticleSystem ps) s += " startColor=" + ps.main.startColor.color + " shapeScale=" + ps.shape.scale;
        // Blur settings are shown only while the blur is enabled; when it is off, the loop below
        // prints "BlurOptimized=off" instead.
        if (go.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>() is var blur && blur != null && blur.enabled)
            s += " blurSize=" + blur.blurSize.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + " blurIterations=" + blur.blurIterations;
        // Lists every disabled Behaviour by its type name, e.g. "GlitchEffect=off".
        foreach (Behaviour b in go.GetComponents<Behaviour>()) if (!b.enabled) s += " " + b.GetType().Name + "=off";
        // Uses the Graphic's colour when there is one, and otherwise a SpriteRenderer's; objects
        // with neither print no colour.
        Color? color = go.GetComponent<Graphic>()?.color ?? go.GetComponent<SpriteRenderer>()?.color;
        if (color != null) s += " color=" + color;
        Button button = go.GetComponent<Button>();
        if (button != null) s += " interactable=" + button.interactable;
        return s;
    }
}
