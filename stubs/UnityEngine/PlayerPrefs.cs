// Stands in for the Unity engine: PlayerPrefs (in memory, kept in <persistentDataPath>/PlayerPrefs.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public sealed partial class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static bool s_dirty;
		static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.txt"; } }

		public static bool HasKey(string key) { lock (s_values) return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_values) { s_values.Remove(key); s_dirty = true; } }
		public static void DeleteAll() { lock (s_values) { s_values.Clear(); s_dirty = true; } }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v = Get(key); return v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v = Get(key); return v is string ? (string)v : defaultValue; }
		public static void Save() { s_dirty = true; Flush(); }

		static void Set(string key, object value) { lock (s_values) { s_values[key] = value; s_dirty = true; } }
		static object Get(string key) { object v; lock (s_values) s_values.TryGetValue(key, out v); return v; }

		internal static void Load()
		{
			lock (s_values)
			{
				s_values.Clear();
				s_dirty = false;
				if (!File.Exists(FilePath)) return;
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
					switch (p[0])
					{
						case "i": s_values[key] = int.Parse(val, CultureInfo.InvariantCulture); break;
						case "f": s_values[key] = float.Parse(val, CultureInfo.InvariantCulture); break;
						default: s_values[key] = val; break;
					}
				}
			}
		}

		/// <summary>
		/// Unity keeps prefs in the registry on Windows and in a plist on macOS, but this stub
		/// writes a tab-separated text file, and only when something has changed since the last
		/// load or flush. Write errors are logged, not thrown.
		/// </summary>
		internal static void Flush()
		{
			lock (s_values)
			{
				if (!s_dirty) return;
				s_dirty = false;
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> kv in s_values)
				{
					string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
					string val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
					sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(val)).Append('\n');
				}
				try
				{
					Directory.CreateDirectory(Application.persistentDataPath);
					File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
				}
				catch (Exception e) { EngineHost.Log("PlayerPrefs: " + e.Message); }
			}
		}
	}
}
