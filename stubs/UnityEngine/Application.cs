// Stand-in for the Unity engine: Application, Screen, Time, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath { get; set; } = "";
		public static string dataPath { get; set; } = "";

		public static int loadedLevel { get { return Scenes.current; } }
		public static string loadedLevelName { get { return Scenes.currentName; } }
		public static bool isLoadingLevel { get { return Scenes.Loading; } }

		public static AsyncOperation LoadLevelAsync(int index) { return Scenes.Request(index, null); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Scenes.Request(-1, levelName); }

		public static void OpenURL(string url) { Host.Print("Application.OpenURL: " + url); }

		// The player quits at the end of the frame, after OnApplicationQuit.
		public static void Quit()
		{
			Host.Print("Application.Quit");
			Host.quitRequested = true;
		}
	}

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class Time
	{
		// The scaled clock, which WaitForSeconds and delayed destroys follow.
		internal static float time;
		internal static float unscaledDeltaTime;
		internal static int frameCount;

		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		internal static void LogError(object message) { Host.Print("Error: " + message); }

		internal static void LogException(Exception exception)
		{
			Host.Print(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
		}
	}

	// Kept in a file under persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
		}

		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
				}
				return store;
			}
		}

		static void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		static T Get<T>(Dictionary<string, T> map, string key, T defaultValue)
		{
			T value;
			return map.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(Data.Ints, key, defaultValue); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(Data.Floats, key, defaultValue); }

		public static bool HasKey(string key)
		{
			return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key);
		}

		static void Set<T>(Dictionary<string, T> map, string key, T value)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			map[key] = value;
			Write();
		}

		public static void SetInt(string key, int value) { Set(Data.Ints, key, value); }
		public static void SetFloat(string key, float value) { Set(Data.Floats, key, value); }

		internal static void Reset() { store = null; }
	}
}
