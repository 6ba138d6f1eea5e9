// Stand-in for the Unity engine: PlayerPrefs kept in a text file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// The file is <persistentDataPath>/PlayerPrefs.txt, one entry a line: key TAB type (i, f or s) TAB value,
	// with backslash, tab and line breaks escaped. Every change is written at once, so a later start
	// reads it back even when the game never calls Save.
	public static class PlayerPrefs
	{
		public const string FileName = "PlayerPrefs.txt";
		static readonly Dictionary<string, KeyValuePair<char, string>> entries = new Dictionary<string, KeyValuePair<char, string>>();
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, KeyValuePair<char, string>> Entries
		{
			get
			{
				string path = FilePath;
				if (path != loadedFrom)
				{
					loadedFrom = path;
					entries.Clear();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3 && parts[1].Length == 1)
								entries[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
						}
				}
				return entries;
			}
		}

		static void Set(string key, char type, string value)
		{
			Entries[key] = new KeyValuePair<char, string>(type, value);
			Save();
		}

		static bool TryGet(string key, char type, out string value)
		{
			KeyValuePair<char, string> e;
			if (Entries.TryGetValue(key, out e) && e.Key == type) { value = e.Value; return true; }
			value = null;
			return false;
		}

		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? string.Empty); }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			return TryGet(key, 'f', out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return TryGet(key, 's', out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return Entries.ContainsKey(key); }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var e in Entries)
				sb.Append(Escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
