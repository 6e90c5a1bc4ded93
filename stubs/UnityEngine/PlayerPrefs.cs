// Stand-in for the Unity engine: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return values.TryGetValue(key, out v) ? v : defaultValue;
		}

		// Every change is written at once, as Unity does at the latest when the player quits.
		public static void SetInt(string key, int value) { values[key] = value; Save(); }

		static string FilePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
			}
		}

		// One line a key: type, tab, key, tab, value.
		public static void Save()
		{
			string path = FilePath;
			if (path == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, int> kv in values)
				sb.Append("int\t").Append(kv.Key).Append('\t').Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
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
				int i;
				if (f.Length == 3 && f[0] == "int" && int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					values[f[1]] = i;
			}
		}
	}
}
