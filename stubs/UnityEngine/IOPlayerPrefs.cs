// Stand-in for the Unity engine's PlayerPrefs: typed key/value pairs kept in a file in the persistent data folder.
// Read when first used and again when Engine.PersistentDataPath changes; written by Save, when the folder changes
// and when the process exits (the engine writes them on quit).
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
		static Dictionary<string, object> s_Values;
		static string s_Folder;
		static bool s_Dirty;

		static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush(); }

		static Dictionary<string, object> Values
		{
			get
			{
				string folder = Engine.PersistentDataPath;
				if (s_Values == null || folder != s_Folder)
				{
					Flush();
					s_Folder = folder;
					s_Values = Read(Path.Combine(folder, FileName));
				}
				return s_Values;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		static void Set(string key, object value) { Values[key] = value; s_Dirty = true; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) s_Dirty = true; }
		public static void DeleteAll() { Values.Clear(); s_Dirty = true; }
		public static void Save() { _ = Values; s_Dirty = true; Flush(); }

		internal static void Flush()
		{
			if (!s_Dirty || s_Values == null) return;
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in s_Values)
			{
				string value = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
					: p.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)p.Value;
				sb.Append(p.Value is int ? 'i' : p.Value is float ? 'f' : 's').Append('\t')
					.Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(s_Folder);
			File.WriteAllText(Path.Combine(s_Folder, FileName), sb.ToString(), new UTF8Encoding(false));
			s_Dirty = false;
		}

		static Dictionary<string, object> Read(string path)
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(path)) return values;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] part = line.Split('\t');
				if (part.Length != 3) continue;
				string key = Unescape(part[1]), text = Unescape(part[2]);
				if (part[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
				else if (part[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
				else if (part[0] == "s") values[key] = text;
			}
			return values;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
				c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
