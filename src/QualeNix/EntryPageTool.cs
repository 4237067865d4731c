/*
 * Shows an entry page as either a portrait or a landscape prefab instance, with an on-screen IMGUI
 * window to switch between them and an averaged FPS readout. Start applies the file name, the
 * frame rate cap and the window position, then builds the starting layout. Update gathers
 * per-frame rates and OnGUI draws the window. When the "HomeButtonPressedInGame" preference is 1,
 * building a layout passes control to StartLevelManager. That method either activates existing
 * objects whose names start with activatePrefabInScene or loads sceneName.
 */
using UnityEngine;

namespace QualeNix
{
	public class EntryPageTool : MonoBehaviour
	{
		public string miniGameName = "YourMiniGameName"; // Used as the file name
		public bool drawWindow = true;
		public bool isPortraitMode = true;
		public GameObject portraitPrefab;
		public GameObject landscapePrefab;
		public int fpsLimit = 300;

		private GameObject portraitGameObject = null;
		private GameObject landscapeGameObject = null;
		private Rect windowRect = new Rect(0, 0, 333, 40);

		public float updateInterval = 0.5f;
		public string sceneName = "TapBox_InApp_Level_Manager";
		public bool forceLoadScene = false;
		public string activatePrefabInScene = "LEVEL_MANAGER";

		float accum = 0;
		int frames= 0;
		float timeleft;
		string format;
		float fps;

		// Use this for initialization
		void Start ()
		{
			// An empty name skips the SetFileName call entirely.
			if (!miniGameName.Equals(string.Empty)) {
				PlayerPrefs.SetFileName(miniGameName);
			}

			portraitGameObject = landscapeGameObject = null;

			Application.targetFrameRate = fpsLimit;

			timeleft = updateInterval;  // Left time for current interval

			// Puts the 333-wide window near the right edge: on a 1080-pixel screen x = 1080 -
			// 424.575 = 655.425.
			windowRect.x = Screen.width - (windowRect.width * 1.275f);

			if (isPortraitMode) {
				InitPortrait();
			} else {
				InitLandscape();
			}
		}

		void Update ()
		{
			timeleft -= Time.deltaTime;
			// Adds the instantaneous frames per second, scaled by timeScale; paused frames add 0
			// but still count, which pulls the average down.
			accum += Time.timeScale == 0 ? 0 : Time.timeScale/Time.deltaTime;
			++frames;
			
			// Interval ended - update GUI text and start new interval
			if( timeleft <= 0.0 ) {
				// Mean of the per-frame rates over the interval: 30 frames at 60 fps give 1800 /
				// 30 = 60.
				fps = (accum/frames);
				// F0 rounds to a whole number; until the first interval ends, format is null and
				// the label shows only "FPS: ".
				format = System.String.Format("{0:F0}",fps);
				timeleft = updateInterval;  
				accum = 0.0F;
				frames = 0;
			}
		}

		void OnGUI()
		{
			if (drawWindow) {
				DrawWindowFPS();
			}
		}

		void DrawWindowFPS() 
		{ 
			// GUILayout.Window returns the possibly dragged rectangle, so assigning it back keeps
			// the window where the user left it.
			windowRect = GUILayout.Window (0, windowRect, DoControlsWindow, "Entry Page Tool");
		}

		void DoControlsWindow(int windowID) 
		{
			GUILayout.BeginHorizontal ();
			// Because of the short-circuit, only the button for the other orientation is drawn.
			if (!isPortraitMode && GUILayout.Button ("Portrait", GUILayout.Width (200.0f), GUILayout.Height (55.0f))) {
				isPortraitMode = true;
				InitPortrait();
			} else if (isPortraitMode && GUILayout.Button ("Landscape", GUILayout.Width (200.0f), GUILayout.Height (55.0f))) {
				isPortraitMode = false;
				InitLandscape();
			}

			GUILayout.FlexibleSpace();
			GUILayout.Label ("FPS: " + format);
			GUILayout.EndHorizontal ();

			// With no arguments the whole window area works as a drag handle.
			GUI.DragWindow();
		}

		void InitPortrait ()
		{
			// Both layouts are destroyed at once, so at most one instance exists when the new one
			// is created.
			if (null != portraitGameObject) {
				DestroyImmediate(portraitGameObject);
			}
			if(null != landscapeGameObject) {
				DestroyImmediate(landscapeGameObject);
			}

			portraitGameObject = Instantiate(portraitPrefab);
			// Removes Unity's "(Clone)" suffix so the instance keeps the prefab's name, which the
			// GameObject.Find check below looks up.
			portraitGameObject.name = portraitGameObject.name.Replace("(Clone)", string.Empty);
			portraitGameObject.SetActive(true);

			// A saved flag of 1 hands off to the level manager and skips the reload check.
			if (UnityEngine.PlayerPrefs.GetInt("HomeButtonPressedInGame", 0) == 1) {
				StartLevelManager();
				return;
			}

			// If the new layout is inactive or cannot be found by name, the flag is cleared and
			// the current level reloads asynchronously, unless a load is already in progress.
			if (!portraitGameObject.activeSelf || !GameObject.Find("ENTRY_PAGE_PORTRAIT")) {
				UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 0);
				
				if (!Application.isLoadingLevel) {
					Application.LoadLevelAsync(Application.loadedLevelName);
				}
			}
		}

		void InitLandscape ()
		{
			if (null != portraitGameObject) {
				DestroyImmediate(portraitGameObject);
			}
			if(null != landscapeGameObject) {
				DestroyImmediate(landscapeGameObject);
			}

			landscapeGameObject = Instantiate(landscapePrefab);
			landscapeGameObject.name = landscapeGameObject.name.Replace("(Clone)", string.Empty);
			landscapeGameObject.SetActive(true);

			if (UnityEngine.PlayerPrefs.GetInt("HomeButtonPressedInGame", 0) == 1) {
				StartLevelManager();
				return;
			}

			if (!landscapeGameObject.activeSelf || !GameObject.Find("ENTRY_PAGE_LANDSCAPE")) {
				UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 0);

				if (!Application.isLoadingLevel) {
					Application.LoadLevelAsync(Application.loadedLevelName);
				}
			}
		}

		void StartLevelManager()
		{
			// LoadScene finishes on the next frame, so the search below still runs over the
			// current scene.
			if (forceLoadScene) {
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			}

			bool sceneFound = false;
			// FindObjectsOfTypeAll also returns inactive objects, so a disabled
			// "LEVEL_MANAGER_PORTRAIT", "LEVEL_MANAGER_LANDSCAPE" or "LEVEL_MANAGER_TOOL" can be
			// switched on.
			GameObject[] allObjects = Resources.FindObjectsOfTypeAll (typeof(GameObject)) as GameObject[];
			foreach (GameObject go in allObjects) {
				if (activatePrefabInScene + "_LANDSCAPE" == go.name || activatePrefabInScene + "_PORTRAIT" == go.name || activatePrefabInScene + "_TOOL" == go.name) {
					go.SetActive(true);
					sceneFound = true;
				}
			}

			// When any match was activated, the current entry page is hidden; otherwise the level
			// manager scene is loaded.
			if (sceneFound) {
				if (isPortraitMode) {
					portraitPrefab.SetActive(false);
					portraitGameObject.SetActive(false);
				} else {
					landscapePrefab.SetActive(false);
					landscapeGameObject.SetActive(false);
				}
			} else {
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			}
		}
	}
}
