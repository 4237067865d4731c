// Stand-in for the Unity engine: Application, Screen, Time, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Buffers.Binary;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Most members here are plain settable values, level loads go to Scenes, and OpenURL and Quit
	/// only print through Host.Print or set a flag for the host, where Unity would open the address
	/// or end the player.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
		WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, WP8Player = 21
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage { English = 10, German = 14, Unknown = 42 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath { get; set; } = "";
		public static string dataPath { get; set; } = "";
		// Frames are stepped by the host; the cap is only kept.
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// The language of the user's culture, if the enum names it.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static int loadedLevel { get { return Scenes.current; } }
		public static string loadedLevelName { get { return Scenes.currentName; } }
		public static bool isLoadingLevel { get { return Scenes.Loading; } }

		public static AsyncOperation LoadLevelAsync(int index) { return Scenes.Request(index, null); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Scenes.Request(-1, levelName); }

		public static void LoadLevel(string name) { Scenes.Request(-1, name); }

		public static void OpenURL(string url) { Host.Print("Application.OpenURL: " + url); }

		// Nothing is rendered, so the screen is written as a black PNG of its size.
		public static void CaptureScreenshot(string filename)
		{
			int w = Screen.width, h = Screen.height;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, w);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
			header[8] = 8;
			header[9] = 2;
			PngChunk(png, "IHDR", header);
			PngChunk(png, "IDAT", raw.ToArray());
			PngChunk(png, "IEND", new byte[0]);
			// The PNG is written at once, so its file exists as soon as the call returns; Unity
			// writes a capture only at the end of the frame.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), png.ToArray());
		}

		static void PngChunk(Stream png, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 4];
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 0);
			data.CopyTo(chunk, 4);
			var word = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
			png.Write(word, 0, 4);
			png.Write(chunk, 0, chunk.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in chunk)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
			png.Write(word, 0, 4);
		}

		// The player quits at the end of the frame, after OnApplicationQuit.
		public static void Quit()
		{
			Host.Print("Application.Quit");
			Host.quitRequested = true;
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3 }

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		// Unknown, as Unity reports it when the device doesn't tell.
		public static float dpi { get { return 0f; } }
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		/// <summary>
		/// The fullscreen flag is ignored and the new size shows at once, whereas Unity applies a
		/// resolution change when the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class Time
	{
		// The scaled clock, which WaitForSeconds and delayed destroys follow.
		public static float time { get; internal set; }
		internal static float unscaledDeltaTime;
		internal static float unscaledTime;
		internal static int frameCount;

		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		// The host's unscaled clock.
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.Print("Warning: " + message); }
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

		public static void DeleteKey(string key)
		{
			if (Data.Ints.Remove(key) | Data.Floats.Remove(key)) Write();
		}
		public static void SetFloat(string key, float value) { Set(Data.Floats, key, value); }

		// Every change is already written; this writes the file again.
		public static void Save() { Write(); }

		internal static void Reset() { store = null; }
	}
}
