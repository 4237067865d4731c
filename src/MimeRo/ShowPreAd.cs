/*
 * Shows a full-screen promotional image before the game moves on, choosing the landscape or
 * portrait texture on each GUI pass by comparing screen width and height. Invisible buttons over
 * the image either open a store page or continue. Continuing reads "FromEnrty": at 1 it writes 99
 * and quits after one frame through QuitWait, otherwise nextLevel loads asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace MimeRo
{
	public class ShowPreAd : MonoBehaviour
	{

		public bool printDebug = false;

		// Inform, if programm should print debugs

		public int nextLevel = 1;

		// Which level should be loaded after showing the pre-Ad image

		public Texture2D preAdImagePortrait;

		//texture to be Shown

		public Texture2D preAdImageLandscape;

		//texture to be Shown



		private float calculatePosition;

		// calculated Position für portrait




		public bool landscape = false;

		// Landscape mode for device?

		private float myProportion;

		private Rect rectIcon;

		private float rectIconSize;

		private float rectIconX;

		private float rectIconY;

		public GUIStyle myGuiStyle;

        private float myProportionheight;

        private float myProportionwidth;

				
		void Start ()
		{
            dieApp = false;

            // Clears the in-game home-button flag whenever this object starts.
            PlayerPrefs.SetInt ("HomeButtonPressedInGame", 0);
		}


		void OnGUI ()
		{

			GUI.depth = 0;

			// Landscape Mode!
			if (Screen.width > Screen.height) {
   
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), preAdImageLandscape,ScaleMode.ScaleToFit, false);

				// Zero alpha hides the buttons drawn below while they still take clicks, so only
				// the image is seen.
				GUI.color = new Color (1, 1, 1, 0F);

				if (GUI.Button (new Rect (0f, 0f, Screen.width, Screen.height / 2), "1 Button")) {
					if (printDebug) {
						Debug.Log ("Go to Store");
					}

					Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.talkingdragon");
				}

				if (GUI.Button (new Rect (0f, Screen.height / 2, Screen.width, Screen.height / 2), "1 Button")) {
					if (printDebug) {
						Debug.Log ("Load Entry Page");
					}

					// Writing 99 before quitting means a second click no longer matches 1.
					if (PlayerPrefs.GetInt("FromEnrty") == 1)
					{
						PlayerPrefs.SetInt("FromEnrty", 99);
						StartCoroutine(QuitWait());
					}
					else{
						Application.LoadLevelAsync (nextLevel);
					}

				}


			} else {

				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), preAdImagePortrait, ScaleMode.ScaleToFit, false);

				// The smaller of the two ratios is kept, as ScaleToFit does; for example, a
				// 720x1280 image on a 1080x1920 screen gives 1.5 either way.
				float proportionHeight = (float)Screen.height / (float)preAdImagePortrait.height;
				float proportionWidth = (float)Screen.width / (float)preAdImagePortrait.width;
				if (proportionHeight < proportionWidth) {
					myProportion = proportionHeight;
				} else {
					myProportion = proportionWidth;
				}


				// This is the top edge of the scaled image; with an 800-high screen, a 1000-high
				// image and a proportion of 0.5, it is 400 - 250 = 150.
				calculatePosition = (Screen.height / 2) - ((preAdImagePortrait.height / 2) * myProportion);

				GUI.color = new Color (1, 1, 1, 0F);

				// The store button runs from the screen top to 415 image pixels into the scaled
				// image.
				if (GUI.Button (new Rect (0f, 0f, Screen.width, calculatePosition + (415 * myProportion)), "1 Button")) {
					if (printDebug) {
						Debug.Log ("Go to Store");
					}

					Application.OpenURL ("market://search?q=qualatra"); //android
				}
				
				// This button spans the whole screen, overlapping the store area.
				if (GUI.Button (new Rect (0f, 0f, Screen.width, Screen.height), "2 Button")) {
					if (printDebug) {
						Debug.Log ("Load Entry Page");
					}

					int fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
					
					if (fromEntryValue == 1)
					{
						PlayerPrefs.SetInt("FromEnrty", 99);
						StartCoroutine(QuitWait());
					}

					else{
						Application.LoadLevelAsync (nextLevel);	
					}

				}


			}


		}

		/// <summary>
		/// Makes only the first started QuitWait call Application.Quit; Start resets it.
		/// </summary>
		private bool dieApp;

		
		IEnumerator QuitWait ()
		{
			if (printDebug) {
				Debug.Log ("IEnumerator QuitWait()");
			}
			
			if (!dieApp) {
				dieApp = true;
				int count = 0;

				// The loop runs once, so the quit comes one frame later.
				while (count < 1)
				{
					yield return null;
					count++;
				}
		
				Application.Quit();
			}
		}

		void OnApplicationQuit ()
		{
			if (printDebug) {
				Debug.Log ("void OnApplicationQuit()");
			}
			
			PlayerPrefs.SetInt("FromEnrty", 99);
			// Saving runs before Kill so the stored values are written before the process ends.
			PlayerPrefs.Save();
			
			Process.GetCurrentProcess().Kill();
		}
	}
}
