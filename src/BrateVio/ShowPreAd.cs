using UnityEngine;
using System.Collections;

// This script shows the promotional banner that appears when the user starts up the App.
// The upper part of the banner leads to the app store, the rest continues into the game.


namespace BrateVio
{
	public class ShowPreAd : MonoBehaviour
	{

		public bool printDebug;				// Is this scrip generating debug commands?
		public int nextLevel = 1;				// The next level to load after the banner

		public Texture2D preAdImagePortrait;				// Banner image used in portrait orientation
		public Texture2D preAdImageLandscape;				// Banner image used in landscape orientation

		// Variables for proportional placement
		private float calculatePosition;
		// Is this screen in landscape?
		public bool landscape;
		// Propotional placing for the long square icon banner
		private float myProportion;
		/// <summary>
		/// These fields and the two proportion fields below are never read; OnGUI declares locals
		/// of the same names instead.
		/// </summary>
		private Rect rectIcon;
		private float rectIconSize;
		private float rectIconX;
		private float rectIconY;
		public GUIStyle myGuiStyle;
		private float myProportionheight;
		private float myProportionwidth;

		private bool dieApp;			// Used to protect Application.Quit from double calls

		/// <summary>
		/// Clears the dieApp guard for this instance and resets the "HomeButtonPressedInGame" flag
		/// to 0 each time the banner scene starts.
		/// </summary>
		void Start()									{ dieApp = false; PlayerPrefs.SetInt("HomeButtonPressedInGame", 0); }

		void OnGUI()
		{

			// Make sure all items are forward
			GUI.depth = 0;

			// Check for landscape 
			if (Screen.width > Screen.height)
			{

				// Landscape orientation
				GUI.DrawTexture(new Rect (0, 0, Screen.width, Screen.height), preAdImageLandscape, ScaleMode.ScaleToFit, false);

				// Hidden button to the app store
				GUI.color = new Color (1f, 1f, 1f, 0f);
				// Hit upper half of banner
				if (GUI.Button (new Rect (0, 0, Screen.width, Screen.height / 2), "1 Button"))
				{
					if (printDebug) Debug.Log ("Go to Store");
					Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.dragongame");
				}
				// Hit lower half of banner
				if (GUI.Button (new Rect (0, Screen.height / 2, Screen.width, Screen.height / 2), "1 Button")) 
				{
					if (printDebug) Debug.Log ("Load Entry Page");
					if (PlayerPrefs.GetInt("FromEnrty") == 1)
					{
						PlayerPrefs.SetInt("FromEnrty", 99);
						StartCoroutine(QuitWait());
					}
					else Application.LoadLevelAsync (nextLevel);
				}
			} 
		else 
		{
			// Portrait orientation
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), preAdImagePortrait, ScaleMode.ScaleToFit, false);
			
			// Which direction, horizontal or vertical is longer? 
			float myProportionheight = (float)Screen.height/preAdImagePortrait.height;
			// The smaller of the two ratios is the ScaleToFit factor. Example: a 1080x1920 screen
			// with a 1080x1600 image gives 1.2 height and 1.0 width, so 1.0 is used.
			float myProportionwidth = (float)Screen.width/preAdImagePortrait.width;

			if (myProportionheight < myProportionwidth)
				myProportion = myProportionheight;
			else myProportion = myProportionwidth;

			// This is the propotional top of the picture when scaled to fit
			calculatePosition = (Screen.height/2) - (preAdImagePortrait.height/2)*myProportion;

			// Hidden button to the app store
			GUI.color = new Color (1f, 1f, 1f, 0f);
			// Hit upper part of banner
			// Note 415 is the pixel offset of the square icon in the portrait banner image
			if (GUI.Button (new Rect(0 , 0 , Screen.width , calculatePosition + 415 * myProportion), "1 Button"))
			{
				if (printDebug) Debug.Log ("Go to Store");
				Application.OpenURL ("market://search?q=examplepublisher");
			}
			// Hit anywhere else on the banner
			if (GUI.Button (new Rect(0 , 0 , Screen.width , Screen.height), "2 Button"))
			{
				if (printDebug) Debug.Log ("Load Entry Page");
				// A value of 1 under "FromEnrty" means the tap quits the app instead of loading
				// nextLevel. Writing 99 first means a later tap loads the level instead.
				int fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
				if (fromEntryValue == 1)
				{
					PlayerPrefs.SetInt("FromEnrty", 99);
					StartCoroutine(QuitWait());
				}
				else Application.LoadLevelAsync (nextLevel);
			}
		}
		
	}
		// Waits for a frame and then exits Application
		IEnumerator QuitWait ()
		{
			if (printDebug) Debug.Log ("IEnumerator QuitWait()");
			if (!dieApp)
			{
				dieApp = true; // indicates we are trying to exit your app
				// Yielding one frame lets the current OnGUI pass finish before Application.Quit
				// runs; dieApp stays true, so repeated clicks start no second quit.
				for (int i =0; i<1 ; i++) yield return null;
				Application.Quit ();
				
			}
		}

		void OnApplicationQuit()
		{
			if (printDebug) Debug.Log("void OnApplicationQuit()");
			// Stores 99 under "FromEnrty" before the process is killed, so the next launch never
			// finds 1 left over from this session.
			PlayerPrefs.SetInt("FromEnrty", 99);
			PlayerPrefs.Save();
			// Kill ends the process at once, so nothing queued after OnApplicationQuit gets a
			// chance to run.
			System.Diagnostics.Process.GetCurrentProcess().Kill (); // For those devices requiring Force Stop
		}

	}
}
