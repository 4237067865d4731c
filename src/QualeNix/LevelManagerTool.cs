/*
 * Provides a development overlay that also picks the screen layout. Awake resets the home-button
 * flag and points PlayerPrefs at a file named after miniGameName. Start caps the frame rate and
 * spawns the portrait or landscape prefab. Update averages the frame rate over each
 * updateInterval, and OnGUI draws a draggable window that shows it, with a button that swaps to
 * the other layout.
 */
using UnityEngine;

namespace QualeNix
{
	public class LevelManagerTool : MonoBehaviour {
		
		public string miniGameName = "YourMiniGameName";
		
		public bool drawWindow = true;
		public bool isPortraitMode = true;
		public GameObject portraitPrefab;
		public GameObject landscapePrefab;
		
		public int fpsLimit = 300;
		
		GameObject portraitGameObject;
		GameObject landscapeGameObject;
		Rect windowRect = new Rect(0, 0, 333, 40);

		void Awake()
		{
			// Init home button
			UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 0);
			// Init home button

			// Set player pref filename
			if(!miniGameName.Equals(string.Empty))
			{
			PlayerPrefs.SetFileName(miniGameName);
			}
			// Set player pref filename
		}
		
		// Use this for initialization
		void Start () {

			portraitGameObject = null;
			landscapeGameObject = null;
			Application.targetFrameRate = fpsLimit; 

			timeleft = updateInterval;  

			// Places the 333-wide window near the right edge: on a 1080-pixel screen x is about
			// 655.
			windowRect.x = Screen.width-windowRect.width*1.275f;

			if(isPortraitMode)
			{
				InitPortrait();
			}
			else
			{
				InitLandscape();
			}
		}
		
		// Keep fps
		public float updateInterval = 0.5F;
		
		private float accum   = 0; // FPS accumulated over the interval
		private int   frames  = 0; // Frames drawn over the interval
		private float timeleft; // Left time for current interval
		private string format = null;
		private float fps;
		// Keep fps
		
		// Update is called once per frame
		void Update () {
		// Wait till the FPS is calculated.. 
			timeleft -= Time.deltaTime;
			// Adds this frame's rate scaled by timeScale; a paused frame adds 0 but still counts
			// in frames, pulling the average down.
			accum += Time.timeScale == 0 ? 0 : Time.timeScale/Time.deltaTime;
			++frames;

			// Interval ended - update gui text and start new interval
			if( timeleft <= 0.0 ) 
			{
				// Takes the mean of the per-frame rates: 30 frames of 1/60 s at timeScale 1 give
				// 60.
				fps = (accum/frames);
				format = System.String.Format("{0:F0}",fps);
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}
		}
		
		void OnGUI()
		{
			if(!drawWindow)
			{
				return;
			}
			
			DrawWindowFPS();
		}
		
		void DrawWindowFPS()
		{
			windowRect = GUILayout.Window(
				0, 
				windowRect, 
				DoControlsWindow, 
				"LEVEL MANAGER");
		}
		
		void DoControlsWindow(int windowID)
		{
			
			GUILayout.BeginHorizontal();

			// The button offers whichever layout is not shown, and isPortraitMode flips after the
			// swap.
			if(!isPortraitMode)
			{
				if(GUILayout.Button("Portrait", GUILayout.Width(200), GUILayout.Height(55)))
				{
					InitPortrait();

					isPortraitMode = true;
				}
			}
			else
			{
				if(GUILayout.Button("Landscape", GUILayout.Width(200), GUILayout.Height(55)))
				{
					InitLandscape();

					isPortraitMode = false;
				}
			}

			GUILayout.FlexibleSpace();
			GUILayout.Label("FPS: "+format);
					
			GUILayout.EndHorizontal();
			
			GUI.DragWindow ();
		}
		
		void InitPortrait()
		{
			if(null != portraitGameObject)
			{
				// Destroys both instances immediately so only one layout exists when the new
				// prefab is spawned.
				DestroyImmediate(portraitGameObject);
			}
			if(null != landscapeGameObject)
			{
				DestroyImmediate(landscapeGameObject);
			}
			
			portraitGameObject = Instantiate(portraitPrefab);
			// Strips the "(Clone)" suffix Unity adds, so the instance carries the prefab's name.
			portraitGameObject.name = portraitGameObject.name.Replace("(Clone)", string.Empty);
		}
		
		void InitLandscape()
		{
			if(null != portraitGameObject)
			{
				DestroyImmediate(portraitGameObject);
			}
			if(null != landscapeGameObject)
			{
				DestroyImmediate(landscapeGameObject);
			}
			
			landscapeGameObject = Instantiate(landscapePrefab);
			landscapeGameObject.name = landscapeGameObject.name.Replace("(Clone)", string.Empty);
		}
	}
}
