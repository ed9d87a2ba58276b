// Engine stand-in: headless replacement for Unity's PlayerPrefs (see README)
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> thePrefs;
		static string sLoadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.PrefsFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (thePrefs == null || sLoadedFrom != EngineHost.PrefsFolder)
				{
					sLoadedFrom = EngineHost.PrefsFolder;
					thePrefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return thePrefs;
			}
		}

		internal static void Reload() { thePrefs = null; }

		static string Get(string key, char cType)
		{
			string s;
			return Prefs.TryGetValue(key, out s) && s[0] == cType ? s.Substring(2) : null;
		}

		static void Set(string key, char cType, string value)
		{
			// Each set rewrites the whole file at once, unlike Unity, which keeps changes in
			// memory until Save or quit. A value is stored as a type letter, a colon and the text,
			// so "i:5" is read by GetInt only; GetString or GetFloat on that key gives their
			// default.
			Prefs[key] = cType + ":" + value;
			Save();
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static int GetInt(string key, int defaultValue) { string s = Get(key, 'i'); return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key, float defaultValue) { string s = Get(key, 'f'); return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll() { Prefs.Clear(); Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.PrefsFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}
}
