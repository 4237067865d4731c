/*
 * A string-to-string store kept as JSON, one file per name given to SetFileName, under
 * persistentDataPath. Values loads the current file on first use. Typed getters parse the stored
 * text with the invariant culture and fall back to the caller's default when the key is missing or
 * the text does not parse; setters format values the same way. Setters only change memory: nothing
 * reaches disk until Save or DeleteAll, and unsaved changes are dropped once the file name or data
 * folder changes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace QualeNix
{
	/// <summary>
	/// The menus' own prefs store: each mini game keeps its values in its own file under
	/// Application.persistentDataPath, named by SetFileName. Setters change the values in memory;
	/// Save writes the file.
	/// </summary>
	public static class PlayerPrefs
	{
		static string fileName = "PlayerPrefs";
		static string loadedFrom;
		static Dictionary<string, string> values;

		static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, fileName + ".prefs.json"); }
		}

		// The values of the current file, read again when the file or data folder changes.
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static void SetFileName(string name)
		{
			fileName = name;
		}

		static string Get(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : null;
		}

		static void Set(string key, string value) { Values[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			// Get returns null for a missing key, which TryParse rejects, so both a missing key
			// and a stored "abc" give defaultValue.
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static bool GetBool(string key, bool defaultValue)
		{
			bool value;
			return bool.TryParse(Get(key), out value) ? value : defaultValue;
		}

		public static void SetBool(string key, bool value) { Set(key, value.ToString()); }

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>
		/// "R" round-trips, so GetFloat reads back the exact float that was set.
		/// </summary>
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }

		public static void SetString(string key, string value) { Set(key, value); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			// GetFullPath resolves a relative path when persistentDataPath is empty, so
			// GetDirectoryName never hands CreateDirectory an empty folder name.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
