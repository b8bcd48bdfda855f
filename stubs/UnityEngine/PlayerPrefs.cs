// Stand-in for UnityEngine.PlayerPrefs: kept in a file (setting UNITY_STUB_PREFS, default <DataDir>/playerprefs.txt),
// so progress made in one run is seen in the next.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string FilePath => System.Environment.GetEnvironmentVariable("UNITY_STUB_PREFS") ?? Path.Combine(StubHost.DataDir, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                    }
                return values;
            }
        }

        /// <summary>Forgets what was read so the next access reads the file again.</summary>
        public static void Reload() => values = null;

        /// <summary>
        /// Every set rewrites the file at once, unlike Unity, which keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
        /// <summary>
        /// A number stored with SetString reads back here; Unity keeps each key's type and returns
        /// the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>Every key and value, for the player's `prefs` command.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All => Values.OrderBy(p => p.Key);
    }
}
