using UnityEngine;
using System.Collections;

namespace ObmeTor {
/// <summary>
/// Full-screen promo shown at launch; OnGUI redraws it every frame, so button hits are checked each
/// frame.
/// </summary>
public class ShowPreAd : MonoBehaviour {

public bool printDebug;

public Texture2D preAdImagePortrait;
public Texture2D preAdImageLandscape;

private float calculatePosition; 
// can the image switch from Portrait to Landscape ?
public bool landscape;
// which level should the game start ?
public int nextLevel = 1;

float myProportion;

Rect rectIcon;
float rectIconSize;
float rectIconX; 
float rectIconY;

public GUIStyle myGuiStyle;


// Use this for initialization
void Start () {
	
	dieApp = false;

	
	
	// set the Pref to show the user it's stll running in a game
	PlayerPrefs.SetInt ("HomeButtonPressedInGame", 0);
}


private float myProportionheight;
private float myProportionwidth;

// to make sure we don't quit twice - QuitWait()
bool dieApp;


void OnGUI(){
	
// super important otherwise may float UNDER quit object and will then unfocus	
GUI.depth = 0;	
	
if (Screen.width > Screen.height) {
// this is the landscape splash screen
	
	
	GUI.DrawTexture (new Rect (0,0,Screen.width,Screen.height), preAdImageLandscape, ScaleMode.ScaleToFit, false);
		
	
	// Alpha zero makes the buttons below invisible while still catching taps over the image.
	GUI.color = new Color(1.0F, 1.0F, 1.0F, 0.0F);
	
	// It is a button on the top half of the pre ad
	
if( GUI.Button( new Rect( 0, 0, Screen.width, Screen.height/2), "1 Button") ) {
	
	if (printDebug) {
		Debug.Log ("Go to Store");
	}
	
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.talkingdragon");
		}
	
	// It is a button on the bottom half of the preAd
	
	if( GUI.Button( new Rect( 0, Screen.height/2, Screen.width, Screen.height/2), "1 Button") ) {
	
		if (printDebug) {
		Debug.Log ("Load Entry Page");
		}
	
		if (PlayerPrefs.GetInt ("FromEnrty") == 1) {
			PlayerPrefs.SetInt ("FromEnrty", 99);
			StartCoroutine (QuitWait ());
		} else {
			Application.LoadLevelAsync(nextLevel);
		}
		}
		
	
}
	// Portrait image	
	
	// this is the PORTRAIT splash screen
else {
	
	GUI.DrawTexture (new Rect (0,0,Screen.width,Screen.height), preAdImagePortrait, ScaleMode.ScaleToFit, false);
	
	// Scale factors from texture size to screen; the smaller one matches ScaleToFit, e.g.
	// 1080x1920 screen over a 540x1200 image gives 2 and 1.6, so 1.6.
	myProportionheight = (float)Screen.height/preAdImagePortrait.height;
	myProportionwidth = (float)Screen.width/preAdImagePortrait.width;
	
	if (myProportionheight < myProportionwidth) {
	
		myProportion = myProportionheight;
		}
		
		else {
			
			myProportion = myProportionwidth;
		}
	
	// difference between screen height and image height so we can calculate position of button right
	calculatePosition = Screen.height/2-(preAdImagePortrait.height/2)*myProportion;
	
	GUI.color = new Color(1.0F, 1.0F, 1.0F, 0.0F);
	
// It is a button on the top half of the pre ad
	
if( GUI.Button( new Rect( 0, 0, Screen.width, calculatePosition+415*myProportion), "1 Button") ) {
	
	if (printDebug) {
		Debug.Log ("Go to Store");
	}
	
		
		Application.OpenURL("market://search?q=exampledev");
		
	}
	
	
	// It is a transparent button on the bottom half of the preAd
	
	if( GUI.Button( new Rect( 0, 0, Screen.width, Screen.height), "2 Button") ) {
	
		if (printDebug) {
			Debug.Log ("Load Entry Page");
		}
		
		
		// this goes the normal route at first lauch
		
		int fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
		
		// A stored value of 1 quits the app instead of loading the level, and is first set to 99
		// so the next launch goes the normal route.
		if (fromEntryValue == 1) {
			PlayerPrefs.SetInt ("FromEnrty", 99);

			StartCoroutine (QuitWait ());
		
		} else {
		
			Application.LoadLevelAsync(nextLevel);
		}
		
		
	}
}
}


/// <summary>
/// Quits one frame later; dieApp keeps a second call from quitting again.
/// </summary>
IEnumerator QuitWait () {

	if (printDebug) {
		Debug.Log ("IEnumerator QuitWait()");
	}
	
// make sure it is only called once

	if (!dieApp) {
		
		dieApp = true;

		
// pause for a frame update to make sure all coroutines or other scripts are finished before exit
		int i = 0;
		while (i < 1) {
			yield return null;
			i++;
		}
	
// Quit the app


		Application.Quit ();

	}
}

void OnApplicationQuit() {

	if (printDebug) {
		Debug.Log ("void OnApplicationQuit()");
	}
	
		// Stored before the process is killed so the next launch reads 99.
		PlayerPrefs.SetInt ("FromEnrty", 99);
		PlayerPrefs.Save ();


	// kill the process to make sure the App is gone
	
	System.Diagnostics.Process.GetCurrentProcess().Kill();


}




}
}
