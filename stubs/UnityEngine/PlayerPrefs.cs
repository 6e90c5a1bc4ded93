// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		// Every change is written at once, as Unity does at the latest when the player quits.
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }

		static string FilePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
			}
		}

		// One line a key: type, tab, escaped key, tab, escaped value.
		public static void Save()
		{
			string path = FilePath;
			if (path == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values) {
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString());
		}

		// Forgets every value and reads the file of the current persistentDataPath, if there is one.
		internal static void Reload()
		{
			values.Clear();
			string path = FilePath;
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), text = Unescape(f[2]);
				int i;
				float x;
				if (f[0] == "int" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					values[key] = i;
				else if (f[0] == "float" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
					values[key] = x;
				else if (f[0] == "string")
					values[key] = text;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char d = s[++i];
					sb.Append(d == 't' ? '\t' : d == 'n' ? '\n' : d == 'r' ? '\r' : d);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
