// Stand-in for PreviewLabs.PlayerPrefs: typed prefs kept in memory and written to a file under persistentDataPath by Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs {
	/// <summary>
	/// Values keep their type (string, int, float, bool); a getter of another type answers its
	/// default. Nothing reaches the file until Flush, so a second start reads only what was flushed.
	/// The file, PreviewLabsPlayerPrefs.txt, has one entry a line, sorted by key: key TAB type
	/// (s, i, f or b) TAB value, with backslash, tab and line breaks escaped.
	/// </summary>
	public static class PlayerPrefs {
		private const string FileName = "PreviewLabsPlayerPrefs.txt";
		private static Dictionary<string, object> prefs;
		private static string loadedFrom;
		private static string loadedStamp;

		private static string FilePath {
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); }
		}

		/// <summary>
		/// The prefs of the file at persistentDataPath, read again when that path changes or when the
		/// file is not as this class last read or wrote it (another start wrote or removed it).
		/// </summary>
		private static Dictionary<string, object> Prefs {
			get {
				string path = FilePath;
				if (prefs == null || loadedFrom != path || loadedStamp != Stamp(path)) {
					prefs = Load(path);
					loadedFrom = path;
					loadedStamp = Stamp(path);
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) {
			return Prefs.ContainsKey(key);
		}

		public static void DeleteAll() {
			Prefs.Clear();
		}

		public static void SetString(string key, string value) {
			Prefs[key] = value ?? string.Empty;
		}

		public static void SetInt(string key, int value) {
			Prefs[key] = value;
		}

		public static void SetFloat(string key, float value) {
			Prefs[key] = value;
		}

		public static void SetBool(string key, bool value) {
			Prefs[key] = value;
		}

		public static string GetString(string key) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is string ? (string)v : string.Empty;
		}

		public static int GetInt(string key) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static bool GetBool(string key) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is bool ? (bool)v : false;
		}

		public static void Flush() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in GetAll()) {
				sb.Append(Escape(kv.Key)).Append('\t').Append(TypeCode(kv.Value)).Append('\t').Append(Escape(ToText(kv.Value))).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, sb.ToString(), Encoding.UTF8);
			loadedStamp = Stamp(loadedFrom);
		}

		/// <summary>Every pref as key and value, sorted by key (for the Player's "prefs" command and tests).</summary>
		public static SortedDictionary<string, object> GetAll() {
			return new SortedDictionary<string, object>(Prefs, System.StringComparer.Ordinal);
		}

		private static string Stamp(string path) {
			FileInfo f = new FileInfo(path);
			return f.Exists ? f.LastWriteTimeUtc.Ticks + ":" + f.Length : "none";
		}

		private static Dictionary<string, object> Load(string path) {
			Dictionary<string, object> d = new Dictionary<string, object>();
			if (!File.Exists(path)) return d;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[0]);
				string text = Unescape(parts[2]);
				switch (parts[1]) {
					case "i": d[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "f": d[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					case "b": d[key] = text == "true"; break;
					default: d[key] = text; break;
				}
			}
			return d;
		}

		private static string TypeCode(object v) {
			if (v is int) return "i";
			if (v is float) return "f";
			if (v is bool) return "b";
			return "s";
		}

		private static string ToText(object v) {
			if (v is int) return ((int)v).ToString(CultureInfo.InvariantCulture);
			if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
			if (v is bool) return (bool)v ? "true" : "false";
			return (string)v;
		}

		private static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		private static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) {
					sb.Append(s[i]);
					continue;
				}
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
			}
			return sb.ToString();
		}
	}
}
