// Stand-in for UnityEngine.PlayerPrefs (the Unity engine is not here): real storage in a file in
// Application.persistentDataPath, kept between runs and written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string[]> values = new Dictionary<string, string[]>();
		private static string loadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		/// <summary>
		/// Each key holds its kind ("int", "float" or "string") and its value as text.
		/// </summary>
		private static Dictionary<string, string[]> Values
		{
			get
			{
				// A new Application.persistentDataPath makes the prefs switch to that folder's
				// file, unlike Unity, whose prefs do not follow that path.
				if(loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string[]>();
				}

				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string[] entry;
			return Values.TryGetValue(key, out entry) && entry[0] == "int" ? int.Parse(entry[1], CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0.0f)
		{
			string[] entry;
			return Values.TryGetValue(key, out entry) && entry[0] == "float" ? float.Parse(entry[1], CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string[] entry;
			return Values.TryGetValue(key, out entry) && entry[0] == "string" ? entry[1] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, "string", value);
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Dictionary<string, string[]> current = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(current));
		}

		/// <summary>
		/// Makes the next use read the file again.
		/// </summary>
		internal static void Forget()
		{
			loadedFrom = null;
		}

		private static void Set(string key, string kind, string value)
		{
			Values[key] = new string[] { kind, value };
			Save();
		}
	}
}
