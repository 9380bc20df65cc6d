// Stand-in for Unity: PlayerPrefs, small settings kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        // One entry a line: type (i, f, s), key and value, tab separated; key and value escaped.
        static Dictionary<string, object> Values
        {
            get {
                if (s_values != null) {
                    return s_values;
                }
                s_values = new Dictionary<string, object>();
                try {
                    if (File.Exists(FilePath)) {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8)) {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3) {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            string value = Unescape(parts[2]);
                            switch (parts[0]) {
                                case "i": s_values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                                case "f": s_values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                                default: s_values[key] = value; break;
                            }
                        }
                    }
                } catch (Exception e) {
                    Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
                }
                return s_values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; ++i) {
                if (s[i] == '\\' && i + 1 < s.Length) {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                } else {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public static void Save()
        {
            try {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, object> kv in Values) {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    lines.Add(type + "\t" + Escape(kv.Key) + "\t" + Escape(value));
                }
                File.WriteAllLines(FilePath, lines, Encoding.UTF8);
            } catch (Exception e) {
                Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message);
            }
        }

        /// <summary>
        /// Each change here rewrites the whole file at once (as DeleteKey and DeleteAll also do),
        /// whereas Unity keeps changes in memory and writes them to disk on Save or when the
        /// application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) { Save(); } }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
