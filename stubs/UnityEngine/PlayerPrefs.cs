// Stand-in for Unity's PlayerPrefs (UnityEngine): int and float preferences, kept in memory and written by
// Save to "PlayerPrefs.txt" under the persistent data path, one "kind<TAB>key<TAB>value" a line (kind i or f).
// The file is read on first access after a reset.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> values;

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;

        // The default is returned when the key is missing or holds the other kind.
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static void Save()
        {
            string path = FilePath();
            if (path == null)
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string kind = pair.Value is int ? "i" : "f";
                string text = pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
                lines.Add(kind + "\t" + pair.Key + "\t" + text);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
        }

        // Forgets the in-memory state; the file is read again on next access.
        public static void Reset()
        {
            values = null;
        }

        private static string FilePath()
        {
            string dir = Engine.PersistentDataPath;
            return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    string path = FilePath();
                    if (path != null && File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            if (parts[0] == "i" && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                            {
                                values[parts[1]] = i;
                            }
                            else if (parts[0] == "f" && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                            {
                                values[parts[1]] = f;
                            }
                        }
                    }
                }
                return values;
            }
        }
    }
}
