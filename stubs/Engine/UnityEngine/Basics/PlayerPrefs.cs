// Stand-in for the engine's PlayerPrefs (UnityEngine): saved settings that last between runs.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keys and string values kept as a JSON object in PlayerPrefs.json under DataPath; every SetString
    /// writes the file at once.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";

        private static readonly object Gate = new object();
        private static string _dataPath;
        private static Dictionary<string, string> _values;

        /// <summary>
        /// Set by the example from its --data option; setting it drops what was read.
        /// </summary>
        public static string DataPath
        {
            get
            {
                lock (Gate)
                {
                    return _dataPath ?? Application.persistentDataPath;
                }
            }
            set
            {
                lock (Gate)
                {
                    _dataPath = value;
                    _values = null;
                }
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (Gate)
            {
                return Values().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (Gate)
            {
                Values()[key] = value ?? "";
                // Writes the file on every set, unlike Unity, which keeps changes in memory until
                // PlayerPrefs.Save or the application quits.
                Write();
            }
        }

        /// <summary>
        /// Unity keeps prefs in a platform store, such as the registry on Windows, not in a JSON
        /// file under persistentDataPath.
        /// </summary>
        private static string FilePath()
        {
            return Path.Combine(_dataPath ?? Application.persistentDataPath, FileName);
        }

        private static Dictionary<string, string> Values()
        {
            if (_values == null)
            {
                string path = FilePath();
                Dictionary<string, string> read = null;
                if (File.Exists(path))
                {
                    read = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
                }

                _values = read ?? new Dictionary<string, string>();
            }

            return _values;
        }

        private static void Write()
        {
            string path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            string temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonConvert.SerializeObject(_values, Formatting.Indented));
            File.Move(temporary, path, true);
        }
    }
}
