// Stand-in for the PreviewLabs PlayerPrefs asset: a key/value store kept in memory and saved to one plain text file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static string file = "game.prefs";
		static Dictionary<string, object> store;

		public static string fileName { get => file; set { file = value; store = null; } }

		static Dictionary<string, object> Store
		{
			get
			{
				if (store != null) return store;
				store = new Dictionary<string, object>();
				if (!File.Exists(file)) return store;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] part = line.Split('\t');
					if (part.Length != 3) continue;
					string key = Unescape(part[1]), value = Unescape(part[2]);
					if (part[0] == "i") store[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (part[0] == "f") store[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else store[key] = value;
				}
				return store;
			}
		}

		public static void Flush()
		{
			StringBuilder sb = new StringBuilder();
			List<string> keys = new List<string>(Store.Keys);
			keys.Sort(string.CompareOrdinal);
			foreach (string key in keys)
			{
				object v = store[key];
				string type = v is int ? "i" : v is float ? "f" : "s";
				string text = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(v, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) => Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);

		public static bool HasKey(string key) => Store.ContainsKey(key);
		public static void DeleteAll() => Store.Clear();

		public static void SetInt(string key, int value) => Store[key] = value;
		public static void SetFloat(string key, float value) => Store[key] = value;
		public static void SetString(string key, string value) => Store[key] = value ?? "";
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
	}
}
