using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
	// What the Unity player does: a screen, a data folder, the scene table, frames at a fixed step
	// and input from commands.
	public sealed class Player
	{
		public const int ScreenWidth = 640;
		public const int ScreenHeight = 960;
		const float FrameSeconds = 1f / 60f;

		readonly TextWriter output;

		public Player(TextWriter output, string dataFolder)
		{
			this.output = output;
			Host.Reset();
			Host.Output = output;
			Host.SetScreen(ScreenWidth, ScreenHeight);
			Application.persistentDataPath = dataFolder;
			Scenes.Register();
		}

		public bool HasQuit { get { return Host.HasQuit; } }

		// A build index or a scene name; the scene's first frame runs at once.
		public void Start(string scene)
		{
			int index;
			if (int.TryParse(scene, out index)) Host.LoadScene(index);
			else Host.LoadScene(scene);
			Frame();
		}

		void Frame() { Host.Step(FrameSeconds); }

		void Frames(float seconds)
		{
			for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameSeconds)); i++) Frame();
		}

		// Commands: tap X Y, drag X1 Y1 X2 Y2, key NAME, type TEXT, wait SECONDS, pause, show, quit. Points
		// are screen points from the top left, as show prints them.
		public void Run(string line)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			switch (w[0])
			{
				case "tap":
					Host.MoveMouse(Number(w[1]), Number(w[2]));
					Press(true);
					Press(false);
					break;
				case "drag":
					float x1 = Number(w[1]), y1 = Number(w[2]), x2 = Number(w[3]), y2 = Number(w[4]);
					Host.MoveMouse(x1, y1);
					Press(true);
					const int steps = 10;
					for (int i = 1; i <= steps; i++)
					{
						Host.MoveMouse(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
						Frame();
					}
					Press(false);
					break;
				case "key":
					var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
					Host.SetKey(key, true);
					Frame();
					Host.SetKey(key, false);
					Frame();
					break;
				case "type":
					Host.Type(line.Trim().Length > 4 ? line.Trim().Substring(5) : "");
					Frame();
					break;
				case "wait":
					Frames(Number(w[1]));
					break;
				case "pause":
					Host.Pause(true);
					Frame();
					Host.Pause(false);
					Frame();
					break;
				case "show":
					Show();
					break;
				case "quit":
					Application.Quit();
					Frame();
					break;
				default:
					output.WriteLine("Unknown command: " + line);
					break;
			}
		}

		void Press(bool down)
		{
			Host.SetMouseButton(0, down);
			Frame();
		}

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// What OnGUI drew in the last frame, every shown renderer with its material and its rect on
		// screen, and the sounds playing.
		void Show()
		{
			output.WriteLine("Drawn by OnGUI:");
			foreach (DrawCall d in Host.Drawn) output.WriteLine("  " + d);
			output.WriteLine("Renderers:");
			Camera[] cams = UnityEngine.Object.FindObjectsOfType<Camera>();
			foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
			{
				if (!r.enabled) continue;
				Camera cam = Seeing(cams, r.transform);
				output.WriteLine("  " + r.gameObject.name + " at " + (cam == null ? "no camera" : ScreenRect(cam, r.transform)) + Details(r));
			}
			output.WriteLine("Playing:");
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
				foreach (AudioClip c in Host.Playing(a)) output.WriteLine("  " + a.gameObject.name + " '" + c.name + "'");
		}

		// The camera that has the object nearest the middle of its view.
		static Camera Seeing(Camera[] cams, Transform t)
		{
			Camera best = Camera.main;
			float nearest = float.MaxValue;
			foreach (Camera c in cams)
			{
				Vector3 p = c.WorldToScreenPoint(t.position);
				float off = Math.Abs(p.x - Screen.width / 2f) + Math.Abs(p.y - Screen.height / 2f);
				if (p.z > 0 && off < nearest)
				{
					best = c;
					nearest = off;
				}
			}
			return best;
		}

		// The materials' values, a tk2d sprite's name and colour, a particle system's play state.
		static string Details(Renderer r)
		{
			string d = Host.Describe(r);
			if (d.Length > 0) d = " " + d;
			tk2dSprite sprite = r.GetComponent<tk2dSprite>();
			if (sprite != null) d += " sprite " + sprite.CurrentSpriteName + " " + sprite.color;
			ParticleSystem particles = r.GetComponent<ParticleSystem>();
			if (particles != null) d += particles.isPlaying ? " playing" : " stopped";
			return d;
		}

		// A renderer is drawn as a unit quad under its transform.
		static string ScreenRect(Camera cam, Transform t)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (var corner in new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) })
			{
				Vector3 p = cam.WorldToScreenPoint(t.TransformPoint(corner));
				float top = Screen.height - p.y;
				minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x);
				minY = Math.Min(minY, top); maxY = Math.Max(maxY, top);
			}
			return string.Format(CultureInfo.InvariantCulture, "x={0:0.#} y={1:0.#} w={2:0.#} h={3:0.#}", minX, minY, maxX - minX, maxY - minY);
		}
	}
}
