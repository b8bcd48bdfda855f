// Stand-in for UnityEngine.Resources and the asset types: text assets from Resources/ beside the game (paths with "/", as on a device),
// prefabs registered by the player, blank placeholders for art, sound and the audio mixer.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            if (type == typeof(GameObject)) return null;
            string file = Path.Combine(Root, path + ".txt");
            if ((type == null || type == typeof(TextAsset)) && File.Exists(file))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (loaded.TryGetValue(path, out Object o)) return o;
            type = type ?? (path.StartsWith("Audio Mixers") ? typeof(Audio.AudioMixer) : path.StartsWith("Sounds") ? typeof(AudioClip)
                   : path.StartsWith("Textures") ? typeof(Texture2D) : null);
            if (type == null || type == typeof(TextAsset)) return null;
            // A path with no asset gets a new blank object of the requested type here, and later
            // calls return that same object, while Unity returns null.
            o = (Object)Activator.CreateInstance(type);
            o.name = Path.GetFileName(path);
            return loaded[path] = o;
        }
    }
}
