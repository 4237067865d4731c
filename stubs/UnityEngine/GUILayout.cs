// Stand-in for the Unity engine: automatic GUI layout in windows. A window stacks its controls top
// to bottom, or left to right between BeginHorizontal and EndHorizontal, and grows to fit them, so
// each control gets the screen rect that the host shows and that a tap lands on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal bool isWidth;
		internal float value;
	}

	public static class GUILayout
	{
		// Sizes of the default skin, in points: a margin around each control (shared between
		// neighbours), a line of text, and the window's padding under its title bar.
		const float Margin = 4f, LineHeight = 20f, CharWidth = 7f, TextPadding = 12f, ToggleBox = 16f;
		const float PadSide = 8f, PadTop = 20f, PadBottom = 8f;

		// What the layout event measured in a window: its size and, for each horizontal group, the
		// width its controls take and how many flexible spaces share the rest.
		sealed class Measure
		{
			public float width, height;
			public readonly List<float> rowTaken = new List<float>();
			public readonly List<int> rowFlexible = new List<int>();
		}

		static readonly Dictionary<KeyValuePair<object, int>, Measure> measured = new Dictionary<KeyValuePair<object, int>, Measure>();
		static Measure last, next;
		// The window in hand and the layout cursor inside it.
		internal static Rect window;
		static float cursorY, widest;
		static bool inRow;
		static float rowX, rowY, rowHeight, rowFlexWidth, rowFlexUsed;
		static int rowIndex, rowFlexible;

		internal static void Reset() { measured.Clear(); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { isWidth = true, value = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { value = height }; }

		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text)
		{
			var key = new KeyValuePair<object, int>(GUI.owner, id);
			measured.TryGetValue(key, out last);
			next = GUI.eventType == GuiEventType.Layout ? new Measure() : null;
			window = clientRect;
			if (last != null)
			{
				window.width = Math.Max(window.width, last.width);
				window.height = Math.Max(window.height, last.height);
			}
			GUI.Record("Window", window, text, null);
			cursorY = window.y + PadTop;
			widest = 0f;
			inRow = false;
			rowIndex = 0;
			func(id);
			if (next != null)
			{
				next.width = widest + 2 * PadSide;
				next.height = cursorY + Margin + PadBottom - window.y;
				measured[key] = next;
				window.width = Math.Max(window.width, next.width);
				window.height = Math.Max(window.height, next.height);
			}
			return window;
		}

		public static void BeginHorizontal()
		{
			inRow = true;
			rowX = window.x + PadSide + Margin;
			rowY = cursorY + Margin;
			rowHeight = rowFlexUsed = 0f;
			rowFlexible = 0;
			rowFlexWidth = 0f;
			if (last != null && rowIndex < last.rowTaken.Count && last.rowFlexible[rowIndex] > 0)
				rowFlexWidth = Math.Max(0f, ContentWidth() - last.rowTaken[rowIndex]) / last.rowFlexible[rowIndex];
		}

		public static void EndHorizontal()
		{
			inRow = false;
			cursorY = rowY + rowHeight;
			float taken = rowX - window.x - PadSide - rowFlexUsed;
			widest = Math.Max(widest, taken);
			if (next != null)
			{
				next.rowTaken.Add(taken);
				next.rowFlexible.Add(rowFlexible);
			}
			rowIndex++;
		}

		// Takes the room that the row's controls leave; a window fits its content in height, so in
		// a column it takes none.
		public static void FlexibleSpace()
		{
			if (!inRow) return;
			rowFlexible++;
			rowX += rowFlexWidth;
			rowFlexUsed += rowFlexWidth;
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			float width = TextWidth(text), height = LineHeight;
			bool stretch = true;
			foreach (GUILayoutOption o in options)
			{
				if (o.isWidth) { width = o.value; stretch = false; }
				else height = o.value;
			}
			return GUI.Button(Place(width, height, stretch), text);
		}

		public static bool Toggle(bool value, string text)
		{
			Rect position = Place(ToggleBox + TextWidth(text), LineHeight, true);
			if (GUI.Click(position)) value = !value;
			GUI.Record("Toggle", position, (value ? "[x] " : "[ ] ") + text, null);
			return value;
		}

		public static void Label(string text) { GUI.Record("Label", Place(TextWidth(text), LineHeight, true), text, null); }

		// A press on the field gives it the keyboard and a press elsewhere takes it away; the
		// keyboard's text, as the host types it, replaces the field's text.
		public static string TextField(string text)
		{
			int id = ++GUI.controlCount;
			Rect position = Place(TextWidth(text), LineHeight, true);
			bool focused = GUI.focusOwner == GUI.owner && GUI.focusControl == id;
			if (GUI.eventType == GuiEventType.MouseDown)
			{
				if (position.Contains(GUI.eventMouse))
				{
					GUI.focusOwner = GUI.owner;
					GUI.focusControl = id;
					GUI.eventType = GuiEventType.Used;
				}
				else if (focused)
				{
					GUI.focusOwner = null;
					GUI.focusControl = 0;
				}
			}
			else if (GUI.eventType == GuiEventType.KeyDown && focused && GUI.typed != null)
			{
				text = GUI.typed;
				GUI.eventType = GuiEventType.Used;
			}
			focused = GUI.focusOwner == GUI.owner && GUI.focusControl == id;
			GUI.Record(focused ? "TextField (focused)" : "TextField", position, text, null);
			return text;
		}

		static float ContentWidth() { return window.width - 2 * PadSide; }

		static float TextWidth(string text) { return CharWidth * (text == null ? 0 : text.Length) + TextPadding; }

		// The next control's rect: in a row, beside the last one at its own width; in the window's
		// column, below the last one, stretched across the window unless its width is fixed.
		static Rect Place(float width, float height, bool stretch)
		{
			Rect r;
			if (inRow)
			{
				r = new Rect(rowX, rowY, width, height);
				rowX += width + Margin;
				rowHeight = Math.Max(rowHeight, height);
				return r;
			}
			widest = Math.Max(widest, width + 2 * Margin);
			r = new Rect(window.x + PadSide + Margin, cursorY + Margin, stretch ? Math.Max(width, ContentWidth() - 2 * Margin) : width, height);
			cursorY = r.y + height;
			return r;
		}
	}
}
