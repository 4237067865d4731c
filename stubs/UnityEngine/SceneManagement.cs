// Stand-in for the Unity engine: scene loading through the host's scene table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Scenes.Request(sceneBuildIndex, null); }
		public static void LoadScene(string sceneName) { Scenes.Request(-1, sceneName); }

		public static Scene GetActiveScene() { return new Scene { buildIndex = Scenes.current }; }
	}
}

namespace UnityEngine
{
	static class Scenes
	{
		internal static readonly List<KeyValuePair<string, Action>> table = new List<KeyValuePair<string, Action>>();
		static List<KeyValuePair<int, AsyncOperation>> pending = new List<KeyValuePair<int, AsyncOperation>>();
		internal static int current = -1;
		internal static string currentName = "";

		internal static bool Loading { get { return pending.Count > 0; } }

		internal static void Reset()
		{
			table.Clear();
			pending = new List<KeyValuePair<int, AsyncOperation>>();
			current = -1;
			currentName = "";
		}

		// A load waits for the end of the frame, and longer while it is held. A scene missing from the
		// table is reported at once and gives no operation, as in Unity.
		internal static AsyncOperation Request(int index, string name)
		{
			if (name != null) index = table.FindIndex(s => s.Key == name);
			if (index < 0 || index >= table.Count)
			{
				Debug.LogError(name != null
					? "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
					: "Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var operation = new AsyncOperation();
			pending.Add(new KeyValuePair<int, AsyncOperation>(index, operation));
			return operation;
		}

		internal static void LoadPending()
		{
			List<KeyValuePair<int, AsyncOperation>> due = pending.Where(p => p.Value.allowSceneActivation).ToList();
			pending = pending.Except(due).ToList();
			foreach (var load in due)
			{
				Load(load.Key);
				load.Value.isDone = true;
			}
		}

		// Every object not kept by DontDestroyOnLoad goes; the new scene is built and woken, then
		// every script hears OnLevelWasLoaded.
		static void Load(int index)
		{
			foreach (GameObject g in Engine.Objects())
				if (g.transform.parent == null && !g.keptOnLoad && !g.destroyed)
					Engine.DestroyNow(g);
			current = index;
			currentName = table[index].Key;
			Host.Print("Loaded scene " + index + " '" + currentName + "'");
			Engine.loading = new List<GameObject>();
			try
			{
				table[index].Value();
			}
			finally
			{
				Engine.FinishLoading();
			}
			Engine.MessageAll("OnLevelWasLoaded", index);
		}
	}
}
