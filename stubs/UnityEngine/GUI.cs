// Stand-in for the Unity engine: immediate-mode GUI. Draw calls are recorded for the host to show,
// and buttons answer the mouse events that the host feeds.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = new Color(0, 0, 0, 1);
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	// One thing that OnGUI drew, in screen points from the top left.
	public sealed class DrawCall
	{
		public string Kind { get; internal set; }
		public Rect Rect { get; internal set; }
		public string Text { get; internal set; }
		public string Texture { get; internal set; }
		public Color Color { get; internal set; }

		public override string ToString()
		{
			string where = string.Format(CultureInfo.InvariantCulture, "x={0:0.#} y={1:0.#} w={2:0.#} h={3:0.#}", Rect.x, Rect.y, Rect.width, Rect.height);
			string what = Texture != null ? " '" + Texture + "'" : "";
			if (Text != null) what += " \"" + Text + "\"";
			string alpha = Color.a < 1f ? string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", Color.a) : "";
			return Kind + what + " at " + where + alpha;
		}
	}

	enum GuiEventType { Layout, MouseDown, MouseDrag, MouseUp, KeyDown, KeyUp, Repaint, Used }

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; }

		// The event that the current OnGUI call handles.
		internal static GuiEventType eventType;
		internal static Vector2 eventMouse;
		internal static object owner;
		internal static int controlCount;
		internal static object hotOwner;
		internal static int hotControl;
		// The text field that has the keyboard, and the text that the keyboard hands it this frame.
		internal static object focusOwner;
		internal static int focusControl;
		internal static string typed;
		internal static readonly List<DrawCall> drawn = new List<DrawCall>();

		internal static void Reset()
		{
			hotOwner = null;
			hotControl = 0;
			focusOwner = null;
			focusControl = 0;
			typed = null;
			drawn.Clear();
			GUILayout.Reset();
		}

		// Sets the state for one OnGUI call of one behaviour.
		internal static void Begin(object behaviour, int behaviourDepth)
		{
			owner = behaviour;
			controlCount = 0;
			depth = behaviourDepth;
			color = Color.white;
		}

		internal static void EndMouseUp()
		{
			hotOwner = null;
			hotControl = 0;
		}

		internal static void Record(string kind, Rect rect, string text, Texture image)
		{
			if (eventType != GuiEventType.Repaint) return;
			drawn.Add(new DrawCall { Kind = kind, Rect = rect, Text = text, Texture = image == null ? null : image.name, Color = color });
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			if (image == null)
			{
				Debug.LogError("ArgumentNullException: Value cannot be null. Parameter name: texture");
				return;
			}
			Rect shown = position;
			if (scaleMode == ScaleMode.ScaleToFit && image.width > 0 && image.height > 0)
			{
				float scale = Math.Min(position.width / image.width, position.height / image.height);
				float w = image.width * scale, h = image.height * scale;
				shown = new Rect(position.x + (position.width - w) / 2f, position.y + (position.height - h) / 2f, w, h);
			}
			Record("Texture", shown, null, image);
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null); }

		// A press inside the rect takes the button; it fires when the release comes back to it
		// inside the rect. The first button to take an event uses it up.
		public static bool Button(Rect position, string text) { return ButtonControl(position, text, null); }

		public static bool Button(Rect position, Texture image, GUIStyle style) { return ButtonControl(position, null, image); }

		static bool ButtonControl(Rect position, string text, Texture image)
		{
			Record("Button", position, text, image);
			return Click(position);
		}

		internal static bool Click(Rect position)
		{
			int id = ++controlCount;
			if (eventType == GuiEventType.MouseDown && position.Contains(eventMouse))
			{
				hotOwner = owner;
				hotControl = id;
				eventType = GuiEventType.Used;
			}
			else if (eventType == GuiEventType.MouseUp && hotOwner == owner && hotControl == id)
			{
				EndMouseUp();
				eventType = GuiEventType.Used;
				return position.Contains(eventMouse);
			}
			return false;
		}

		// Called in a window after its controls: a press on the window that no control took moves
		// the window with the mouse until the release.
		static Vector2 dragOffset;

		public static void DragWindow()
		{
			int id = ++controlCount;
			if (eventType == GuiEventType.MouseDown && GUILayout.window.Contains(eventMouse))
			{
				hotOwner = owner;
				hotControl = id;
				dragOffset = new Vector2(eventMouse.x - GUILayout.window.x, eventMouse.y - GUILayout.window.y);
				eventType = GuiEventType.Used;
			}
			else if ((eventType == GuiEventType.MouseDrag || eventType == GuiEventType.MouseUp) && hotOwner == owner && hotControl == id)
			{
				GUILayout.window.x = eventMouse.x - dragOffset.x;
				GUILayout.window.y = eventMouse.y - dragOffset.y;
				eventType = GuiEventType.Used;
			}
		}
	}

	public static class GUIUtility
	{
		// Turns what is drawn after it about the point; the draw calls are recorded unturned.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
}
