// Stand-in for Unity's Time, Screen, Application, Debug, Input (fed by the player), LayerMask and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Real time is game time here, so it only moves when the player advances Time.time, unlike
        /// Unity, where it counts wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Korean, Japanese, French, German, Unknown }

    public static class Application
    {
        /// <summary>Setting UNITY_STUB_NETWORK=none makes the network unreachable.</summary>
        public static NetworkReachability internetReachability =
            Environment.GetEnvironmentVariable("UNITY_STUB_NETWORK") == "none" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Setting UNITY_STUB_LANGUAGE (English, Korean, ...), default English.</summary>
        public static SystemLanguage systemLanguage =
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_STUB_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static string identifier = "com.example.puzzle";
        /// <summary>
        /// Quit and OpenURL only write a line here; they neither end the program nor open anything,
        /// as Unity's do.
        /// </summary>
        public static void Quit() => StubHost.Write("[Application] Quit");
        public static void OpenURL(string url) => StubHost.Write("[Application] OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => StubHost.Write(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors are written exactly like Log, with no level attached, unlike Unity,
        /// which marks them as warnings or errors.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    /// <summary>Input as the player feeds it: touches, keys released this frame, mouse presses this frame.</summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseDown = new HashSet<int>();
        public static Vector3 mousePosition;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);

        internal static void EndFrame() { keysUp.Clear(); mouseDown.Clear(); }
        internal static void Clear() { EndFrame(); touches.Clear(); }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "World1", "World2", "World3", "World4" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad goes, the player builds the scene.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = StubHost.ActiveScene, buildIndex = StubHost.BuildScenes.IndexOf(StubHost.ActiveScene) };
        public static void LoadScene(string sceneName) => StubHost.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => StubHost.RequestScene(sceneBuildIndex);
    }
}
