// Stand-in for the Unity engine: the player loop. The host program (not the game) holds the
// scene table, sets the screen and input, and steps frames through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		static readonly bool[] heldButtons = new bool[3];
		static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		static Vector2 pointer, lastPointer;
		static Touch[] nextTouches = new Touch[0];
		static readonly Dictionary<MonoBehaviour, int> guiDepths = new Dictionary<MonoBehaviour, int>();
		internal static bool quitRequested;

		// Where the engine prints logs, loads, opened URLs and quits.
		public static TextWriter Output { get; set; } = Console.Out;

		public static bool HasQuit { get; private set; }

		// The real seconds that a frame waits at most for web requests in flight; at 0 it waits
		// its own time, as the player does. On a loaded machine tests give real I/O longer.
		public static float RequestWait { get; set; }

		// What OnGUI drew in the last frame.
		public static IReadOnlyList<DrawCall> Drawn { get { return GUI.drawn; } }

		internal static void Print(string line) { Output.WriteLine(line); }

		// What a renderer's materials hold, for the host's show: each value set on them, and for a
		// texture with pixels their mean colour.
		public static string Describe(Renderer r)
		{
			return string.Join(" ", r.shared.Where(m => m != null).Select(m => m.name + "(" + string.Join(", ", m.properties.Select(p => p.Key + "=" + Value(p.Value))) + ")"));
		}

		// The clips a source plays, its own and its one-shots, for the host's show.
		public static IEnumerable<AudioClip> Playing(AudioSource source) { return source.Playing(); }

		static string Value(object v)
		{
			if (v is Texture2D t && t.Painted) return (t.name + " mean ").TrimStart() + t.Mean();
			if (v is Texture tx) return tx.name;
			return v == null ? "none" : string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", v);
		}

		// Forgets every object, scene, input and clock, for a fresh start.
		public static void Reset()
		{
			Engine.Reset();
			Coroutines.Reset();
			Physics.Reset();
			Scenes.Reset();
			Input.Reset();
			GUI.Reset();
			PlayerPrefs.Reset();
			WWW.Reset();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Array.Clear(heldButtons, 0, heldButtons.Length);
			heldKeys.Clear();
			nextTouches = new Touch[0];
			guiDepths.Clear();
			quitRequested = false;
			HasQuit = false;
			Time.time = Time.deltaTime = Time.unscaledTime = Time.smoothDeltaTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.orientation = width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		}

		// Makes a scene's object a prefab asset: it is never woken or found in the scene, and
		// Instantiate copies it into the scene.
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			return go;
		}

		// Scenes get build indexes in the order they are added.
		public static void AddScene(string name, Action build) { Scenes.table.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void LoadScene(int index)
		{
			Scenes.Request(index, null);
			Scenes.LoadPending();
		}

		public static void LoadScene(string name)
		{
			Scenes.Request(-1, name);
			Scenes.LoadPending();
		}

		// Input for the next frames, in screen points from the top left, as OnGUI sees them.
		public static void MoveMouse(float x, float y) { pointer = new Vector2(x, y); }
		public static void SetMouseButton(int button, bool down) { heldButtons[button] = down; }

		// What the on-screen keyboard hands the focused text field in the next frame.
		public static void Type(string text) { GUI.typed = text; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) heldKeys.Add(key);
			else heldKeys.Remove(key);
		}

		// Touches for the next frame only, in Unity screen coordinates (from the bottom left).
		public static void SetTouches(params Touch[] touches) { nextTouches = touches; }

		public static void Pause(bool paused)
		{
			Engine.MessageAll("OnApplicationPause", paused);
		}

		static List<MonoBehaviour> Running()
		{
			return Engine.Behaviours().Where(b => !b.destroyed && b.isActiveAndEnabled && b.awoken).ToList();
		}

		static void Each(string message, Func<MonoBehaviour, bool> when)
		{
			foreach (MonoBehaviour b in Running())
				if (!b.destroyed && b.isActiveAndEnabled && when(b)) Messages.Call(b, message);
		}

		// One frame: web answers, clock, input, triggers, Start, Update, coroutines, LateUpdate, OnGUI,
		// destroys, loads and a requested quit.
		public static void Step(float seconds)
		{
			WWW.AwaitInFlight(Math.Max(seconds, RequestWait));
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.unscaledTime += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.smoothDeltaTime += (Time.deltaTime - Time.smoothDeltaTime) * 0.2f;
			Time.time += Time.deltaTime;

			for (int i = 0; i < 3; i++)
			{
				Input.lastButtons[i] = Input.buttons[i];
				Input.buttons[i] = heldButtons[i];
			}
			Input.lastKeys.Clear();
			Input.lastKeys.UnionWith(Input.keys);
			Input.keys.Clear();
			Input.keys.UnionWith(heldKeys);
			Input.mousePosition = new Vector3(pointer.x, Screen.height - pointer.y, 0f);
			Input.frameTouches = nextTouches;
			nextTouches = new Touch[0];

			Physics.Step();
			foreach (MonoBehaviour b in Running())
				if (!b.started && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					Messages.Call(b, "Start");
				}
			Each("Update", b => b.started);
			Coroutines.Resume();
			foreach (GameObject g in Engine.Objects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToList()) c.EngineUpdate();
			Each("LateUpdate", b => b.started);
			RunGui();

			Engine.ProcessDestroys();
			Scenes.LoadPending();
			if (quitRequested && !HasQuit)
			{
				Each("OnApplicationQuit", b => true);
				HasQuit = true;
			}
		}

		// OnGUI once per event: layout, the frame's input events, then repaint. Input goes to the
		// front (lowest GUI.depth) first; repaint draws from the back.
		static void RunGui()
		{
			var events = new List<GuiEventType> { GuiEventType.Layout };
			for (int i = 0; i < 3; i++)
			{
				if (Input.GetMouseButtonDown(i)) events.Add(GuiEventType.MouseDown);
				else if (Input.GetMouseButton(i) && (pointer.x != lastPointer.x || pointer.y != lastPointer.y)) events.Add(GuiEventType.MouseDrag);
				if (Input.GetMouseButtonUp(i)) events.Add(GuiEventType.MouseUp);
			}
			foreach (KeyCode k in Input.keys.Except(Input.lastKeys)) events.Add(GuiEventType.KeyDown);
			foreach (KeyCode k in Input.lastKeys.Except(Input.keys)) events.Add(GuiEventType.KeyUp);
			if (GUI.typed != null) events.Add(GuiEventType.KeyDown);
			events.Add(GuiEventType.Repaint);
			GUI.drawn.Clear();
			foreach (GuiEventType type in events)
			{
				GUI.eventType = type;
				GUI.eventMouse = pointer;
				List<MonoBehaviour> order = Running().Where(b => b.started && Messages.Has(b, "OnGUI")).ToList();
				order = type == GuiEventType.Repaint || type == GuiEventType.Layout
					? order.OrderByDescending(Depth).ToList()
					: order.OrderBy(Depth).ToList();
				foreach (MonoBehaviour b in order)
				{
					if (b.destroyed || !b.isActiveAndEnabled) continue;
					GUI.Begin(b, Depth(b));
					Messages.Call(b, "OnGUI");
					guiDepths[b] = GUI.depth;
				}
				if (type == GuiEventType.MouseUp) GUI.EndMouseUp();
			}
			GUI.typed = null;
			lastPointer = pointer;
		}

		static int Depth(MonoBehaviour b)
		{
			int d;
			return guiDepths.TryGetValue(b, out d) ? d : 0;
		}
	}
}
