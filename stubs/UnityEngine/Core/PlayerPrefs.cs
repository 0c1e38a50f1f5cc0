// Stand-in for UnityEngine.PlayerPrefs: the player's preferences, kept in a file under
// Application.persistentDataPath so that they survive a restart of the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static bool dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Reload();
                return values;
            }
        }

        /// <summary>Drops what is in memory and reads the file again, as a new process would.</summary>
        public static void Reload()
        {
            // Unity's PlayerPrefs has no Reload method, so code that calls it works only against
            // this stub.
            values = new Dictionary<string, object>();
            dirty = false;
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), raw = Unescape(parts[2]);
                switch (parts[1])
                {
                    case "i": values[key] = int.Parse(raw, CultureInfo.InvariantCulture); break;
                    case "f": values[key] = float.Parse(raw, CultureInfo.InvariantCulture); break;
                    default: values[key] = raw; break;
                }
            }
        }

        public static void Save()
        {
            if (values == null || !dirty) return;
            var sb = new StringBuilder();
            foreach (var pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string raw = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(raw)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString());
            dirty = false;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { Values[key] = value; dirty = true; }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }
    }
}
