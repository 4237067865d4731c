/*
 * Draws a full-screen promotion image with IMGUI, using the landscape or portrait texture
 * depending on which screen side is longer. Invisible buttons cover the image: one opens a store
 * page, the other continues. Continuing quits the app when "FromEnrty" is 1 and loads scene
 * nextLevel otherwise. On quit it saves the preferences and ends the process.
 */
using UnityEngine;
using System.Collections;

namespace PrilaRen
{
	public class ShowPreAd : MonoBehaviour {
	
		public int nextLevel = 1;
		public bool printDebug = false;
	
	    public Texture2D preAdImagePortrait;
	    public Texture2D preAdImageLandscape;
	
	   
	    float calculatePosition;
		public bool landscape;
		private float myProportion;
		
		private Rect rectIcon;
		private float rectIconSize;
		private float rectIconX;
		private float rectIconY;
		public GUIStyle myGuiStyle;
	    float myProportionheight;
		float myProportionwidth;
		
		private bool dieApp = false;
			
		
		void Start () {
	
			dieApp = false;
    		PlayerPrefs.SetInt("HomeButtonPressedInGame", 0);
		}
		
		void OnGUI()
		{	
		    GUI.depth = 0;
			
				
			if(Screen.width > Screen.height)
			{
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), preAdImageLandscape, ScaleMode.ScaleToFit, false);
				// An alpha of 0 hides the buttons drawn below but keeps them clickable over the
				// image.
				GUI.color = new Color(1,1,1,0);
			
				if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height/2), "1 Button"))
		        {
					if(printDebug)
					{
						Debug.Log("Go to Store");
					}
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.promoapp");
				
				} 
			
				if (GUI.Button(new Rect(0, Screen.height/2, Screen.width, Screen.height/2), "1 Button"))
		        {
					if(printDebug)
					{
						Debug.Log("Load Entry Page");
					}
					
					if(PlayerPrefs.GetInt("FromEnrty") == 1)
					{
						// 99 differs from 1 and 2, the values on which quitMenuTest's Escape
						// handler starts quitting.
						PlayerPrefs.SetInt("FromEnrty", 99);
						StartCoroutine(QuitWait());
					}
					else
					{
						Application.LoadLevelAsync(nextLevel);
					}
				} 
			}
			
			else
			{
				//set image position and proportion in ajustment to immage to screensize
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), preAdImagePortrait, ScaleMode.ScaleToFit, false);
			    // ScaleToFit scales by the smaller ratio. For example, a 540x1200 texture on a
			    // 1080x1920 screen gives ratios 1.6 and 2.0, so myProportion is 1.6.
			    float screenRatioHeight = (float) Screen.height / (float)preAdImagePortrait.height;
			    float screenRatioWidth = (float) Screen.width / (float)preAdImagePortrait.width;
				if(screenRatioHeight < screenRatioWidth)
				{
					myProportion = screenRatioHeight;
				}
				else
				{
					myProportion = screenRatioWidth;
				}
				// Screen-space top edge of the drawn image; in the example, 960 - 600 * 1.6 = 0.
				calculatePosition = (Screen.height/2) - (preAdImagePortrait.height/2) * myProportion;
				
				//show quit buttons
				GUI.color = new Color(1,1,1,0);
				
				// The store region reaches 415 texture pixels below the image top; in the example,
				// 0 + 415 * 1.6 = 664 screen pixels.
				if (GUI.Button(new Rect(0, 0, Screen.width, calculatePosition + 415 * myProportion), "1 Button"))
		        {
					if(printDebug)
					{
						Debug.Log("Go to Store");
					}
					Application.OpenURL("market://search?q=examplestudio");
				
				} 
			
				// This covers the whole screen, but a tap inside the store region is taken by the
				// store button above.
				if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), "2 Button"))
		        {
					if(printDebug)
					{
						Debug.Log("Load Entry Page");
					}
					int fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
					if(fromEntryValue == 1)
					{
						PlayerPrefs.SetInt("FromEnrty", 99);
						StartCoroutine(QuitWait());	
					}
					else
					{
						
						Application.LoadLevelAsync(nextLevel);
					}
				} 
				
			}
			
		}
	
	
		IEnumerator QuitWait()
	    {
			if(printDebug)
			{
				Debug.Log("IEnumerator QuitWait()");
			}       
	        // Ensures Application.Quit is called at most once per instance.
	        if (!dieApp)
	        {
	            dieApp = true;
	 
				int waitframes = 1; // zum kilAbschalten verwenden Sie bitte zum Beispiel 100 wegenUnity AudioSource Fehler Meldugn
	            for (int i = 0; i < waitframes; ++i) {
	                yield return null;
	            }
	            Application.Quit();
	        }
	    }
	

	
		void OnApplicationQuit()
		{
			if(printDebug)
			{
				Debug.Log("void OnApplicationQuit()");
			} 
			
			PlayerPrefs.SetInt("FromEnrty", 99); //falls beendet wird (home gedrückt wird) im pre ad
			// Save runs before Kill, because killing the process would otherwise lose unsaved
			// preference changes.
			PlayerPrefs.Save();
            System.Diagnostics.Process.GetCurrentProcess().Kill(); //beende app komplett vor display Unity logo
			
	                   
		}
		
		
	}
}
