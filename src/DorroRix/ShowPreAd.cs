/*
 * Shows a full-screen promotional image and lays invisible buttons over it: one opens a store
 * page, the other either loads the scene at index nextLevel or, when the PlayerPrefs flag
 * "FromEnrty" is 1, sets it to 99 and starts QuitWait. OnGUI chooses the landscape or portrait
 * layout from the screen size on every call. The dieApp field is cleared in Start and lets
 * QuitWait quit only once. On quit the flag is saved as 99 before the process is killed.
 */
#region Variables-References

using UnityEngine;
using System.Collections;

namespace DorroRix{

public class ShowPreAd : MonoBehaviour {
	
	public bool printDebug ;

	public int nextLevel = 1;

	public Texture2D preAdImagePortrait;

	public Texture2D preAdImageLandscape;
	
	private float calculatePosition;
	
	public bool landscape;
	
	private float myProportion;
	
	private Rect rectIcon;
	
	private float rectIconSize;
	
	private float rectIconX;
	
	private float rectIconY;
	
	public GUIStyle myGuiStyle;
	
	private float myProportionheight;
	
	private float myProportionwidth;
	
	private bool dieApp;

#endregion
	
	#region Start

	void Start (){
		dieApp = false;		
		PlayerPrefs.SetInt("HomeButtonPressedInGame",0);
	}
	#endregion
		
#region OnGUI-Portrait
	void OnGUI(){
		
		GUI.depth=0;
				
		// A square screen is not wider than it is tall, so it uses the portrait layout.
		if(Screen.width>Screen.height){
			//Landscape
		
			//Draw Background Image
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), preAdImageLandscape, ScaleMode.ScaleAndCrop, false);
			
			//Draw invisible Buttons
			GUI.color = new Color(1, 1, 1, 0);
			
			//Centered Scaled Button
			if(GUI.Button(new Rect(0,0, Screen.width,Screen.height/2), "1 Button")){
				
				if(printDebug){
					Debug.Log("Go to Store");
				}
				
				//Go to my Store
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.talking.a3headeddragon");

			}
		
			//Centered Scaled Button
			if(GUI.Button(new Rect(0,Screen.height/2, Screen.width,Screen.height/2), "1 Button")){

				if(printDebug){
					Debug.Log("Load Entry Page");
				}
				
				// load Level
				if(PlayerPrefs.GetInt("FromEnrty")== 1) {
					// The landscape layout splits the screen in half: the top half opens the store
					// and the bottom half continues.
					PlayerPrefs.SetInt("FromEnrty",99);
					StartCoroutine(QuitWait());
				}else {
					Application.LoadLevelAsync(nextLevel);  				
				}
				
				
			}
			
			
		}else{
			
			//Portrait
		
		//Draw Background Image
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), preAdImagePortrait, ScaleMode.ScaleAndCrop, false);
		
			// The scale factor is the smaller of the height and width ratios, which fits the whole
			// portrait image on the screen.
			float proportionheight =  (float)Screen.height   / (float)preAdImagePortrait.height;
			float proportionwidth =  (float)Screen.width  / (float)preAdImagePortrait.width;
			
			if(proportionheight < proportionwidth){
				myProportion = proportionheight;
			}else{
				myProportion = proportionwidth;
			}
			
		
		// This is the top edge of the image centred vertically at myProportion, and the store
		// button ends 415 scaled pixels below it. For example, a screen height of 1920, an image
		// height of 1280 and a scale of 1.5 give 960 - 640*1.5 = 0, so the button spans 0 to
		// 622.5.
		calculatePosition = Screen.height/2 -  (preAdImagePortrait.height/2)*myProportion;
		
		//Draw invisible Buttons
		GUI.color = new Color(1, 1, 1, 0);
		
		//Centered Scaled Button
		if(GUI.Button(new Rect(0,0, Screen.width, calculatePosition+415*myProportion), "1 Button")){
			
			if(printDebug){
				Debug.Log("Go to Store");
			}
			
			//Go to my Store
			
			Application.OpenURL("market://search?q=qualatra");
	
			
			
			  
			
		}
		
		//Centered Scaled Button
		if(GUI.Button(new Rect(0,0, Screen.width, Screen.height), "2 Button")){
				
			if(printDebug){
				Debug.Log("Load Entry Page");
			}
			// load Level
			
			
			int fromEntry = PlayerPrefs.GetInt("FromEnrty");
			// Setting the flag to 99 before quitting means it no longer reads 1.
			if(fromEntry== 1) {
				
				/*Close*/
				PlayerPrefs.SetInt("FromEnrty",99);
				StartCoroutine(QuitWait());
			}else {
			    Application.LoadLevelAsync(nextLevel);  			
				 
			}
			
			
			
			
		}	
		
		}
		
	}
	#endregion
	
	#region QuitWait
	
	
	IEnumerator QuitWait () {
		if(printDebug){
			Debug.Log("IEnumerator QuitWait()");
		}
        // Once dieApp is set, repeated presses start no second quit.
        if ( !dieApp ) {
            dieApp = true;
            // The loop yields once, so Application.Quit runs one frame later.
            for (int i = 0; i < 1; i++) {
				yield return null;
			}
			Application.Quit();
			
        }
	}
	#endregion
	#region OnApplicationQuit
	
	void OnApplicationQuit () {
		if(printDebug){
			Debug.Log("void OnApplicationQuit()");
			
		}
	      	 // The flag is saved here because Kill ends the process immediately afterwards.
	      	 PlayerPrefs.SetInt("FromEnrty",99);
	      	 PlayerPrefs.Save();
	
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	
	}
	#endregion
}
}
