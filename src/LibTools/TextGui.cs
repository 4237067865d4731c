using UnityEngine;
using System.Collections.Generic;

namespace LibTools
{
	/// <summary>
	/// The game's on-screen labels. Scripts queue labels in LateUpdate as entries of parallel lists
	/// (a world position seen through a camera, or the main camera when the entry is null), and
	/// OnGUI draws them; Clear empties the queue for the next frame.
	/// </summary>
	public class TextGui : MonoBehaviour
	{
		public static TextGui instance;

		public int fontSize = 100;
		public GUIStyle style;

		public List<Camera> cameras;
		public List<TextAnchor> alignments;
		public List<int> fontSizes;
		public List<Color> colors;
		public List<string> labels;
		public List<Vector2> positions;

		void Awake()
		{
			instance = this;
		}

		public static void Clear()
		{
			if (null == instance)
				return;
			instance.cameras.Clear();
			instance.alignments.Clear();
			instance.fontSizes.Clear();
			instance.colors.Clear();
			instance.labels.Clear();
			instance.positions.Clear();
		}

		void OnGUI()
		{
			for (int i = 0; i < labels.Count && i < positions.Count; i++)
			{
				Camera cam = i < cameras.Count && null != cameras[i] ? cameras[i] : Camera.main;
				Vector3 p = cam.WorldToScreenPoint(new Vector3(positions[i].x, positions[i].y, cam.transform.position.z + 10f));
				style.alignment = i < alignments.Count ? alignments[i] : TextAnchor.MiddleCenter;
				style.fontSize = i < fontSizes.Count ? fontSizes[i] : fontSize;
				style.normal.textColor = i < colors.Count ? colors[i] : Color.white;
				GUI.Label(new UnityEngine.Rect(p.x, Screen.height - p.y, 0, 0), labels[i], style);
			}
		}
	}
}
