// Stand-in for the Unity engine: Input, read from the state that the host sets for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, RightArrow = 275, LeftArrow = 276 }

	/// <summary>
	/// Unity's TouchPhase also has Canceled = 4, which this stub lacks.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// This frame's state and the last frame's, so that Down and Up hold for one frame.
		internal static readonly bool[] buttons = new bool[3];
		internal static readonly bool[] lastButtons = new bool[3];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		internal static Touch[] frameTouches = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !lastButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && lastButtons[button]; }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

		internal static void Reset()
		{
			for (int i = 0; i < 3; i++) buttons[i] = lastButtons[i] = false;
			keys.Clear();
			lastKeys.Clear();
			frameTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
