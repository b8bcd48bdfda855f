// The stand-in's engine loop, in place of Unity's player: object registry, lifecycle in Unity's order,
// frames, coroutines, Invoke, deferred Destroy and scene loading. The player (example/) and tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StubHost
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float time; }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Action> later = new List<Action>();
        static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
        static object pendingScene;
        static float fixedTime;

        /// <summary>While true, new components wait for FinishLoading before they awake (a loading scene).</summary>
        public static bool Loading;
        /// <summary>Builds the named scene's objects; set by the player.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Scene names by build index.</summary>
        public static List<string> BuildScenes = new List<string>();
        public static string ActiveScene = "";
        /// <summary>Every line the game logs; the player prints them as they come.</summary>
        public static readonly List<string> Log = new List<string>();
        public static Action<string> OnLog;
        /// <summary>Folder for the files the stand-in keeps: setting UNITY_STUB_DATA, default ./stubdata.</summary>
        public static string DataDir = Environment.GetEnvironmentVariable("UNITY_STUB_DATA") ?? "stubdata";

        /// <summary>Runs the action once at the start of the next frame, as plugin callbacks arrive.</summary>
        public static void Later(Action a) => later.Add(a);

        internal static void Register(GameObject go) => objects.Add(go);
        public static IEnumerable<GameObject> Objects() => objects.Where(o => !o.destroyed).ToList();

        public static void Write(string line)
        {
            Log.Add(line);
            OnLog?.Invoke(line);
        }

        /// <summary>Clears every object, timer and setting between runs (tests).</summary>
        public static void Reset()
        {
            // The last run's objects count as destroyed, so singletons that hold them make new ones.
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            Screen.width = 1080; Screen.height = 1920;
            objects.Clear(); coroutines.Clear(); invokes.Clear(); later.Clear(); toDestroy.Clear(); Log.Clear();
            pendingScene = null; Loading = false; fixedTime = 0f;
            Time.time = 0f; Time.frameCount = 0; Time.deltaTime = 0f;
            Input.Clear();
            PlayerPrefs.Reload();
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut(); // a new run starts signed out
        }

        /// <summary>Takes an object out of the scene: it is kept for Resources and Instantiate only.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { objects.Remove(t.gameObject); t.gameObject.isPrefab = true; }
            return go;
        }

        public static void LoadScene(string name)
        {
            ActiveScene = name;
            Loading = true;
            try { SceneBuilder?.Invoke(name); }
            finally { Loading = false; }
            foreach (GameObject go in Objects().ToList())
                if (go.transform.parent == null) AwakeTree(go);
        }

        internal static void RequestScene(object nameOrIndex) => pendingScene = nameOrIndex;

        // ---- lifecycle ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object result = m.Invoke(c, args);
                if (result is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Write("Exception in " + c.GetType().Name + "." + name + ": " + ex.InnerException); }
            return true;
        }

        internal static void AwakeComponent(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        // Awakes what has not awoken; on activation (enable) the components that had awoken get OnEnable again.
        internal static void AwakeTree(GameObject go, bool enable = false)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (enable && c.awoken && !c.destroyed && c is Behaviour b && b.enabled) Call(c, "OnEnable");
                else AwakeComponent(c);
            foreach (Transform t in go.transform.children.ToList()) AwakeTree(t.gameObject, enable);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (Loading || go.isPrefab) return;
            if (nowActive) { AwakeTree(go, true); return; }
            foreach (GameObject g in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
            {
                foreach (Component c in g.components)
                    if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
                foreach (Coroutine co in coroutines)
                    if (co.owner.gameObject == g) co.done = true;
            }
        }

        internal static void SwapToRect(GameObject go)
        {
            Transform old = go.transform;
            var r = new RectTransform { gameObject = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            r._parent = old._parent;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = r;
            r.children.AddRange(old.children);
            foreach (Transform c in old.children) c._parent = r;
            go.components[go.components.IndexOf(old)] = r;
            go.transform = r;
        }

        internal static void Send(GameObject go, string method, object value, bool require)
        {
            bool found = false;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour) found |= Call(c, method, value);
            if (!found && require) Write("SendMessage " + method + " has no receiver!");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) toDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform here only marks it destroyed and leaves it on its GameObject,
            // whereas Unity refuses and logs an error.
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    foreach (Component c in t.gameObject.components)
                    {
                        if (c.awoken) Call(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                }
                go.transform._parent?.children.Remove(go.transform);
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- frames ----
        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                   .SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>()
                   .Where(b => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy);

        static void Pass(string method)
        {
            foreach (MonoBehaviour b in Live().ToList())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, method);
        }

        /// <summary>One frame of dt seconds of game time, in Unity's order.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            foreach (Action a in later.ToList()) { later.Remove(a); a(); }
            Time.deltaTime = Time.fixedDeltaTime; // inside FixedUpdate, deltaTime is the fixed step
            // Fixed steps catch up without a cap: one Frame of 1 s runs fifty FixedUpdate passes
            // at a 0.02 s step, while Unity limits the catching up through Time.maximumDeltaTime.
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime) Pass("FixedUpdate");
            Time.deltaTime = dt;
            // Start runs after this frame's FixedUpdate, so a behaviour that has just become live
            // can get FixedUpdate before Start; Unity calls Start before a script's first
            // FixedUpdate.
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            Pass("Update");
            foreach (Invocation i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (Coroutine c in coroutines.ToList())
                if (c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done || !c.owner);
            Pass("LateUpdate");
            Input.EndFrame();
            foreach (var d in toDestroy.Where(d => d.time <= Time.time).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                // An index outside BuildScenes throws ArgumentOutOfRangeException out of Frame,
                // whereas Unity logs an error and keeps the current scene.
                string name = pendingScene is int index ? BuildScenes[index] : (string)pendingScene;
                pendingScene = null;
                // As Unity does for a scene left out of the build: it says so and the current scene stays.
                if (!BuildScenes.Contains(name)) { Write("Scene '" + name + "' couldn't be loaded: it is not in the build"); return; }
                foreach (GameObject go in Objects().Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(go);
                invokes.RemoveAll(i => !i.owner);
                LoadScene(name);
            }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += dt) Frame(dt);
        }
    }
}
