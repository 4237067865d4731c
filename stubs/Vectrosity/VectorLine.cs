// Stand-in for Vectrosity: a line through points in the world, drawn by the camera that SetCamera
// names. Nothing is rendered; a drawn line is a GameObject under its name.
using UnityEngine;

namespace Vectrosity
{
	// Continuous joins each point to the next; Discrete draws each pair of points as a segment.
	public enum LineType { Continuous, Discrete }

	public class VectorLine
	{
		readonly string name;
		GameObject drawn;

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
		}

		// As in Vectrosity, a "VectorCam" object carries the lines' own camera.
		public static void SetCamera(Camera camera, bool orthographic)
		{
			if (null == GameObject.Find("VectorCam"))
				new GameObject("VectorCam").AddComponent<Camera>().orthographic = orthographic;
		}

		public void Draw()
		{
			if (null == drawn)
				drawn = new GameObject(name);
		}

		public static void Destroy(ref VectorLine line)
		{
			if (null != line && null != line.drawn)
				Object.Destroy(line.drawn);
			line = null;
		}
	}
}
