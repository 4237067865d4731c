using UnityEngine;
using System.Collections.Generic;

namespace QualeNix
{
	// Draws text labels on screen.
	public class TextTool : MonoBehaviour {
		
		public static TextTool instance;
		
 		// reference to the camera to check its orthographic size
		public Camera cam;
		public GUIStyle style;
		// default values
		public int fontSize=100;
		public Color color;
		
		public bool showTextInOptions;
		
		// what the title says
		public List<TextAnchor> alignments;
		public List<int> fontSizes;
		public List<Color> colors;
		// Labels
		public List<string> labels; 
		public List<Vector2> positions;
		
		// reference used only to limit the amount of garbage collector allocations (optional)
		private Vector3 screenPoint;
		public Vector2 screenSize = new Vector2 (640,960);
		Rect rect = new Rect(0,0,0,0);

		
		/// <summary>
		/// Only the first TextTool sets instance and gets fresh lists. Later ones keep their own
		/// lists, and OnGUI skips them.
		/// </summary>
		void Awake () {
			if (null != instance) {
				// this TextTool exists already and is set
				return;
			}
			instance = this;
			
			alignments = new List<TextAnchor>();
			fontSizes = new List<int>();
			colors = new List<Color>();
			labels = new List<string>();
			positions = new List<Vector2>();
			
			if (null == cam) {
				cam = GetComponent<Camera>();
				
				// if camera is STILL not assigned, assign the main camera
				if (null == cam) {
					cam = Camera.main;
				}
			}
		}

		void Update () {
			// The lists are emptied every frame, so a label lasts one frame and must be added
			// again each frame.
			Clear ();
		}
		
		void OnGUI(){
			
			// Nothing is drawn unless showTextInOptions is set.
			if (!showTextInOptions) {
				return;
			}
			
			if (null == instance || this != instance) {
				return; // this TextTool isn't the right instance
			}
			DrawLabels();
		}
		
		void DrawLabels(){
			// The lists are parallel by index. Drawing stops at the shorter of labels and
			// positions. Missing alignment, size or colour entries fall back to the defaults.
			for (int labelIndex = 0; labelIndex < labels.Count && labelIndex < positions.Count; labelIndex++) {
					screenPoint = cam.WorldToScreenPoint(new Vector3(positions[labelIndex].x, positions[labelIndex].y, 100));
					// GUI y runs down from the top and screen y runs up, so y is flipped. The
					// zero-size rect is placed by its alignment.
					rect = new Rect(screenPoint.x, Screen.height - screenPoint.y, 0,0);
				
				if (alignments.Count > labelIndex) {
					style.alignment=alignments[labelIndex];
				} else {
					style.alignment=TextAnchor.MiddleCenter;
				}
				if (fontSizes.Count > labelIndex) {
					// Example: font size 100 on a 1920 px high screen with a 960 reference draws
					// at 200.
					style.fontSize=(int)(fontSizes[labelIndex] * Screen.height / screenSize.y);
				} else {
					style.fontSize=(int)(fontSize * Screen.height / screenSize.y);
				}
				if (colors.Count > labelIndex) {
					style.normal.textColor=colors[labelIndex];
				} else {
					style.normal.textColor=color;
				}

				GUI.Label(rect, labels[labelIndex],style); // draw the label
			
			}
		}
		
		// dirty way to clear the variables
		public static void Clear(){
			if (null == instance) {
				return;
			}
			instance.alignments.Clear ();
			instance.fontSizes.Clear ();
			instance.colors.Clear ();
			instance.labels.Clear ();
			instance.positions.Clear ();
		}
	}
}
