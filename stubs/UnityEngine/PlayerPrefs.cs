// Stand-in for the Unity engine: PlayerPrefs, kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return s_prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { s_prefs[key] = value; }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static void SetFloat(string key, float value) { s_prefs[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetString(string key, string value) { s_prefs[key] = value; }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static bool HasKey(string key) { return s_prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { s_prefs.Remove(key); }
		public static void DeleteAll() { s_prefs.Clear(); }
		/// <summary>
		/// This does nothing here, whereas Unity's Save writes the changed prefs to disk.
		/// </summary>
		public static void Save() { }
	}
}
