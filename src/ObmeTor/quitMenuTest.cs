using UnityEngine;
using ObmeTor;
using System.Collections;


namespace ObmeTor {

/// <summary>
/// Back-key quit/more/cancel panel and the resume panel after a pause; both are placed by the nine
/// anchor flags and margins computed in Start.
/// </summary>
public class quitMenuTest : MonoBehaviour {

public bool printDebug;

public Texture2D imageBackground;		// used as our background image

public bool quitActive;				// Is the quit panel displayed
public Texture2D imageBackgroundResume;
private bool resumeActive;			// Is the resume image displayed

	// new vars start
	private float guiRatio;
	private float placingx;
	private float placingy;
	private float sWidth;
	private float sHeigth;


	
	public bool LeftTop;
	public bool MiddleTop;
	public bool RightTop;
	
	public bool LeftMiddle;
	public bool Middle;
	public bool RightMiddle;
	
	public bool LeftBottom;
	public bool MiddleBottom;
	public bool RightBottom;

public int marginOverall;
public int marginLeft;
public int marginRight;
public int marginTop;
public int marginBottom;

public float imageSizeLandscape;
public float imageSizePortrait;
private float imageSize;

	private float myProportion;
	//new vars end
	private float adX;
	private float adY;
	
	private float imageSizeY;
	private float imageSizeX;

// which scene should we show after the quit button has been pressed (minus the ad)
public int gotoQuitLevel; 

	Camera m_Camera;
	bool amActive;
	GameObject myContainer;
	float savedTimeScale;

public int nextLevel = 1;

public float raybanDistance = 5f;

public bool rayban;

public bool timeFreeze = true;
bool setTimeFreeze;
public int setToFront = -2000000;

int fromEntryValue = 99;

// to make sure we don't destroy our quit button twice on a close - QuitWait()
bool dieApp;

 
 
// Use this for initialization
void Start () {


	// Cached launch state; 1, 2 and 99 pick quit or continue behaviour in OnGUI and Update.
	fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");

// new setup
	
	sWidth = Screen.width;
	sHeigth = Screen.height;
		
	placingx = sWidth / 2;
	placingy = sHeigth / 2;





	
	
// use the best fit image by checking if screen is landscape or protrait
	
		
	if (sWidth > sHeigth) {
		imageSize = imageSizeLandscape;
	} else {
		imageSize = imageSizePortrait;
	}



	// figure out if the screen is more portrait or landscape ! ?
	
	float imgPortraitness = imageBackground.height;
	float imgLandscapeness = imageBackground.width;

	// Screen-to-image scales; the smaller one is kept as myProportion so the panel and its margins
	// fit either orientation.
	float scalePortraitness = Screen.height/imgPortraitness;
	float scaleLandscapeness = Screen.width/imgLandscapeness;

	
	// to calculate the size of the image
	
imageSizeY = ((imageBackground.height / 2f) * imageSize);
imageSizeX = ((imageBackground.width / 2f) * imageSize);

// calculate the ratio using various unity proportions
	
	if (scalePortraitness < scaleLandscapeness) {
		
		myProportion = scalePortraitness;
	}
	else {
		myProportion = scaleLandscapeness;
	}
	

	
	// Position is computed once here, so rotating the screen later keeps the old placement.
	createImage ();
	
// End New setup	
}


// New position method
	
	
void createImage () {
		
// The flags are not exclusive; if several are set, the last true one in this order sets adX and
// adY.
if (LeftTop) {
// calculate XY coordinates
	adX = (marginOverall+marginLeft)*myProportion;
	
adY = (marginOverall+marginTop)*myProportion;

}
if (MiddleTop) {
// Centres horizontally, e.g. width 1080, imageSizeX 400, proportion 1 gives 540 - 200 = 340.
adX = placingx - (imageSizeX/2) * myProportion;

adY = (marginOverall+marginTop)*myProportion;

}	
if (RightTop) {
adX = sWidth - (imageSizeX+marginOverall+marginRight)*myProportion;
adY = (marginOverall+marginTop)*myProportion;
}
	

if (LeftMiddle) {
adX = (marginOverall+marginLeft)*myProportion;

adY = placingy - (imageSizeY/2) * myProportion;

}
	

if (Middle) {
	adX = placingx - (imageSizeX/2) * myProportion;
adY = placingy - (imageSizeY/2) * myProportion;
}



if (RightMiddle) {
	adX = sWidth - (imageSizeX+marginOverall+marginRight)*myProportion ;
adY = placingy - (imageSizeY/2) * myProportion;
}


if (LeftBottom) {
	// calculate XY coordinates
adX = (marginOverall+marginLeft)*myProportion;
	adY = sHeigth - (imageSizeY+marginOverall+marginBottom) * myProportion;
}
	
if (MiddleBottom) {
	adX = placingx - (imageSizeX/2) * myProportion;
	adY = sHeigth - (imageSizeY+marginOverall+marginBottom) * myProportion;
}	
if (RightBottom) {
	adX = sWidth - (imageSizeX+marginOverall+marginRight)*myProportion;
	adY = sHeigth - (imageSizeY+marginOverall+marginBottom) * myProportion;
}
	

}
	
	
	
	
	
	
	
	
// new position method end	
	




// OnApplicaitonPause
public void OnApplicationPause(bool isPaused) {

	

	// Only raises the resume panel when the quit panel is not already up, so the two don't show
	// together.
	if (!quitActive && isPaused) {

	// this is so that the game can resume after the quit button has been called /////////	
		fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");

		resumeActive = true; 



		// Ray Ban Create Box to cover screen	
		if (rayban == true) {	
			RayBanObject();
		}

		if (timeFreeze == true) {

			setTimeFreeze = true; 
		}
	}
}
	
	
	
IEnumerator QuitWait () {

	if (printDebug) {
		Debug.Log ("IEnumerator QuitWait()");
	}

// to make sure the coroutine is only called once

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
	
	PlayerPrefs.SetInt ("FromEnrty", 99);

// update the local fromentry value to make sure it starts the game properly
	fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
	PlayerPrefs.Save ();
	
	// kill the process to make sure the App is gone
	
	System.Diagnostics.Process.GetCurrentProcess().Kill();
}




// Ray Ban method
	

	// Ray Ban object creation
	void RayBanObject() {

// Looked up by name so repeated back presses or pauses create only one blocker.
if(!GameObject.Find("RayBan Object (Quit Menu)")) {

		m_Camera = Camera.main;
		amActive = true;
		
		myContainer = new GameObject ();
		myContainer.name = "RayBan Object (Quit Menu)";
		
		// A large thin collider placed in front of the camera catches touches and raycasts meant
		// for objects behind the panel.
		myContainer.transform.localScale = new Vector3 (1000, 1000, .1f);
		
		myContainer.transform.position = transform.position;
		
		myContainer.AddComponent<BoxCollider> ();
		

		myContainer.transform.position = m_Camera.transform.position;
		// Moved ahead along the camera's view by the near clip plane plus raybanDistance; Update
		// turns it to face the camera.
		myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
			
	    	}
	}
	
	

	






void OnGUI () { // on render GUI
		
		
	
if (quitActive) {
	
	
// test if we are on the entry page and if yes use image, pause and other calls from the entry page	
	
		
if (fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0) {
						// Very negative depth draws this GUI above others such as the promo at
						// depth 0.
						GUI.depth = setToFront;	

// should draw the proper image depending on position settings
GUI.DrawTexture (new Rect (adX, adY, imageSizeX*myProportion, imageSizeY*myProportion), imageBackground);


///	New Buttons Start
				
						

		GUI.color = new Color (1f, 1f, 1f, 0f);


	// quit button
	
if (GUI.Button (new Rect (adX+(8*myProportion)*imageSize,adY+(68*myProportion)*imageSize,(80*myProportion)*imageSize,(56*myProportion)*imageSize), "quit")) {
									// reset the time to what it used to be
	if (savedTimeScale > 0) {
		Time.timeScale = savedTimeScale;
	}


	// reset the timefreeze
		setTimeFreeze = false;
		
		amActive = false;
		

	if (rayban == true) {	
		Destroy (myContainer);
	}
		

			quitActive = false;


// On the first scene with state 1, or any time on scene 0, quitting sets state 2 and leaves the
// app.
if (Application.loadedLevel == 0 && fromEntryValue == 1) {


	if (printDebug) {
	Debug.Log ("FromEntryValue = " + fromEntryValue + " -- QuitWait");
	}

	PlayerPrefs.SetInt("FromEnrty", 2);
	fromEntryValue = 2;
	StartCoroutine(QuitWait());
	}

else {
	
if (Application.loadedLevel > 0) {

	if (printDebug) {
	Debug.Log ("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");
	}

	// In later scenes quit loads gotoQuitLevel instead of leaving the app.
	Application.LoadLevelAsync (gotoQuitLevel);
	}

else {
				
	if (printDebug) {
	Debug.Log ("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");
	}

	PlayerPrefs.SetInt("FromEnrty", 2);
	fromEntryValue = 2;
	StartCoroutine(QuitWait());
	}
}



}
	
	// more button

	if (GUI.Button (new Rect (adX+(88*myProportion)*imageSize,adY+(68*myProportion)*imageSize,(80*myProportion)*imageSize,(56*myProportion)*imageSize), "more")) {
			// reset the time to what it used to be
		if (savedTimeScale > 0) {
			Time.timeScale = savedTimeScale;
		}

	
		// reset the timefreeze
		setTimeFreeze = false;

		amActive = false;
		

		if (rayban == true) {	
		Destroy (myContainer);
		}
			

		quitActive = false;
		Application.OpenURL ("market://details?id=com.example.gingerbreadrun");
	
		}
	
	
	// cancel button
	if (GUI.Button (new Rect (adX+(168*myProportion)*imageSize,adY+(68*myProportion)*imageSize,(81*myProportion)*imageSize,(56*myProportion)*imageSize), "cancel")) {

		// reset the time to what it used to be
		if (savedTimeScale > 0) {
			Time.timeScale = savedTimeScale;
		}		
		

		// reset the timefreeze
		setTimeFreeze = false;
		
		amActive = false;

		if (rayban == true) {	

		Destroy (myContainer);
		}
		
		quitActive = false;
		
		
		
		
		if (Application.loadedLevel == 0 && fromEntryValue == 1) {
		
		PlayerPrefs.SetInt ("FromEnrty", 99);
	
	}
		
else {

	// set the prefs to the normal PostAd state after pressing cancel on the qiut menu
	PlayerPrefs.SetInt ("FromEnrty", 99);

	

	// With a QuitController object present, this object turns itself off after cancel; return
	// skips the rest of this GUI pass.
	if (GameObject.Find ("QuitController")) {
		// disable the object
		gameObject.SetActive(false);
		return;

	}
	}



	}

	else {
		
		// Check to see if the quitMenu is even active, if yes pause the game otherwise don't do nomething (or stop any updates if that variable is set to true	
		
		if (Time.timeScale > 0) {
		savedTimeScale = Time.timeScale;

			// reset the timeFreeze
			if (setTimeFreeze) {
		Time.timeScale = 0;
			}
		}


	}		

	
	}
}
	
	
	

	
	
if (resumeActive) {
			GUI.depth = setToFront;
	
			// draw the resume panel in similar style to the quit panel
	
		GUI.DrawTexture (new Rect (adX, adY, imageSizeX*myProportion, imageSizeY*myProportion), imageBackgroundResume);
	
		
				

		// Alpha is 0.7 here, unlike the fully transparent quit buttons.
		GUI.color = new Color (1f, 1f, 1f, 0.7f);
	
	
	
	
			// resume button without we are simply using the whole image to close the script
			if (Time.timeScale > 0) {
		savedTimeScale = Time.timeScale;


		// reset the timeFreeze
		if (setTimeFreeze) {
			Time.timeScale = 0;
		}
	}
	if (Time.timeScale <= 0 || !setTimeFreeze) {


	if (GUI.Button (new Rect (adX+(49*myProportion)*imageSize,adY+(56*myProportion)*imageSize,(154*myProportion)*imageSize,(51*myProportion)*imageSize), " ")) {

		// reset the time to what it used to be
		if (savedTimeScale > 0) {
			Time.timeScale = savedTimeScale;
		}		
		

		// reset the timefreeze
		setTimeFreeze = false;
		
		amActive = false;

		if (rayban == true) {	

		Destroy (myContainer);
		}
		
		quitActive = false;
		// Clears both flags, so the next back press can open the quit panel again.
		resumeActive = false;
	
	
		}
		}
	}
}


	void Update () {
	
		if (Input.GetKeyUp (KeyCode.Escape)) {	

	// The back key is ignored while the resume panel is up.
	if (!resumeActive) {
			quitActive = true;
	
	

	if (rayban == true) {	
		RayBanObject();
					}

				if (timeFreeze == true) {
		
				setTimeFreeze = true; 
							}


			

}	
				
				
		
		fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
		
		// State 2, or state 1 on scene 0, means a quit was asked for; 99 is stored before quitting
		// so the next launch is normal.
		if(fromEntryValue == 2 || Application.loadedLevel == 0 && fromEntryValue == 1) {
if(fromEntryValue != 99) {

	if (printDebug) {
	Debug.Log ("Update ----- Quit Pressed");
	}

			
			PlayerPrefs.SetInt("FromEnrty", 99);

	StartCoroutine(QuitWait());
}
}
				
				
		// A back press on scene 0 with state 99 goes to nextLevel unless a load is already in
		// progress.
		if (Application.loadedLevel == 0 && fromEntryValue == 99 && Application.isLoadingLevel == false) {

	UnityEngine.SceneManagement.SceneManager.LoadScene(nextLevel); 
			}
	
		}
	
		
		// Keeps the blocker turned toward the camera while it exists.
		if (amActive) {
		myContainer.transform.LookAt (myContainer.transform.position + m_Camera.transform.rotation * Vector3.back  ,m_Camera.transform.rotation * Vector3.up);
		}

	
	}
}



}
