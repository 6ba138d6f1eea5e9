// Stand-in for PreviewLabs.PlayerPrefs: typed prefs kept in memory and written to a file under persistentDataPath by Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace PreviewLabs {
	/// <summary>
	/// Values keep their type (string, int, float, bool); a getter of another type answers its
	/// default. Nothing reaches the file until Flush, so a second start reads only what was flushed.
	/// </summary>
	public static class PlayerPrefs {
		private const string FileName = "PreviewLabsPlayerPrefs.json";
		private static Dictionary<string, object> prefs;
		private static string loadedFrom;

		private static string FilePath {
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); }
		}

		/// <summary>The prefs of the file at persistentDataPath, read again when that path changes.</summary>
		private static Dictionary<string, object> Prefs {
			get {
				string path = FilePath;
				if (prefs == null || loadedFrom != path) {
					prefs = Load(path);
					loadedFrom = path;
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
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in Prefs) {
				o[kv.Key] = new JArray(TypeCode(kv.Value), ToText(kv.Value));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, o.ToString());
		}

		/// <summary>Every pref as key and value, sorted by key (for the Player's "prefs" command and tests).</summary>
		public static SortedDictionary<string, object> GetAll() {
			return new SortedDictionary<string, object>(Prefs);
		}

		private static Dictionary<string, object> Load(string path) {
			Dictionary<string, object> d = new Dictionary<string, object>();
			if (!File.Exists(path)) return d;
			foreach (KeyValuePair<string, JToken> kv in JObject.Parse(File.ReadAllText(path))) {
				string type = (string)kv.Value[0];
				string text = (string)kv.Value[1];
				switch (type) {
					case "int": d[kv.Key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "float": d[kv.Key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					case "bool": d[kv.Key] = text == "true"; break;
					default: d[kv.Key] = text; break;
				}
			}
			return d;
		}

		private static string TypeCode(object v) {
			if (v is int) return "int";
			if (v is float) return "float";
			if (v is bool) return "bool";
			return "string";
		}

		private static string ToText(object v) {
			if (v is int) return ((int)v).ToString(CultureInfo.InvariantCulture);
			if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
			if (v is bool) return (bool)v ? "true" : "false";
			return (string)v;
		}
	}
}
