/*
 * Shows a quit panel when Escape is released and a resume panel when the app is paused, both drawn
 * with immediate-mode GUI over the game. Start measures the screen and the background texture,
 * then calls createImage, which turns one anchor flag plus margins into the panel's top-left
 * corner (adX, adY) in screen pixels. Update and OnApplicationPause raise the flags quitActive,
 * resumeActive and setTimeFreeze. OnGUI reads those flags, freezes Time.timeScale while a panel is
 * up, and restores it from savedTimeScale when a button is pressed. The PlayerPrefs int
 * "FromEnrty", copied into fromEntryValue, decides whether quitting leaves the app, loads
 * gotoQuitLevel, or loads nextLevel from scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace FenlaFen {
public class quitMenuTest : MonoBehaviour {
	
	public bool printDebug;
	
	public int nextLevel = 1;
	public Texture2D imageBackground;
	
	public bool quitActive = false;
	
	public Texture2D imageBackgroundResume;
	

	
	private bool resumeActive = false;
		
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
	
	private float adX;
	private float adY;
	
	private float imageSizeY;
	private float imageSizeX;
	
	public int gotoQuitLevel;
	/// <summary>
	/// Assigned to GUI.depth; lower depths draw on top, so this large negative value puts the
	/// panels above other OnGUI scripts.
	/// </summary>
	public int setToFront = -2000000;
	
	private Camera m_Camera;
	private bool amActive = false;
	private GameObject myContainer;	
	/// <summary>
	/// Last nonzero Time.timeScale seen in OnGUI. It stays 0 until such a pass, which is why every
	/// restore checks for a value above 0.
	/// </summary>
	private float savedTimeScale;
	public bool rayban = false;
	public float raybanDistance = 5.0f;
	
	public bool timeFreeze = true;
	private bool setTimeFreeze;
	
	private bool dieApp = false;
	
	private int fromEntryValue = 99;
	
	void Start () {
	
		// GetInt returns 0 when the key is absent, and OnGUI treats 0 the same as 99.
		fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
	
		sWidth = Screen.width;
		sHeigth = Screen.height;
		

		placingx = sWidth/2;
		placingy = sHeigth/2;

		if(sWidth > sHeigth){
			imageSize = imageSizeLandscape;
		}
		else{
			imageSize = imageSizePortrait;
		}
		
		// myProportion is the smaller of the two screen-to-texture ratios, so the texture fits
		// both axes. For a 1920x1080 screen and a 512x256 texture, ratioX is 3.75 and ratioY is
		// 4.22, so 3.75 is used.
		float ratioY     = (float)Screen.height / imageBackground.height;
        float ratioX     = (float)Screen.width / imageBackground.width;
	
		// Half the texture size times imageSize; a 512-wide texture at imageSize 1 gives 256,
		// drawn as 256*3.75 = 960 pixels.
		imageSizeY = imageBackground.height /2f *imageSize;
		imageSizeX = imageBackground.width /2f *imageSize;
		
		
		
		if(ratioY < ratioX){
			myProportion = ratioY;
		}
		else{
			myProportion = ratioX;
		}


		createImage();
	}
	
	/// <summary>
	/// Each anchor flag is tested in turn, and later blocks overwrite adX/adY, so the last true
	/// flag wins. With none set, both stay 0. For Middle on 1920 pixels: 960 - 128*3.75 = 480, so
	/// the 960-wide panel spans 480 to 1440.
	/// </summary>
	void createImage() {
		

		if(LeftTop){
			adX = (marginOverall + marginLeft) * myProportion;
			adY = (marginOverall + marginTop) * myProportion;
		}
		
		if(MiddleTop){
			adX = placingx - ((imageSizeX /2) *myProportion);
			adY = (marginOverall + marginTop)* myProportion;
		}
		
		if(RightTop){
			// Subtracts the full scaled width plus margins so the panel ends that many scaled
			// pixels from the right edge.
			adX = sWidth - ((imageSizeX + marginOverall+ marginRight)* myProportion);
			adY = (marginOverall + marginTop)* myProportion;
		}
		
		if(LeftMiddle){
			adX = (marginOverall + marginLeft) * myProportion;
			adY = placingy - ((imageSizeY /2) *myProportion);
		}
		
		if(Middle){
			adX = placingx - ((imageSizeX /2) *myProportion);
			adY = placingy - ((imageSizeY /2) *myProportion);
		}
		
		if(RightMiddle){
			adX = sWidth - ((imageSizeX + marginOverall + marginRight)*myProportion);
			adY = placingy - ((imageSizeY /2) *myProportion);
		}
		
		if(LeftBottom){
			adX = (marginOverall + marginLeft)* myProportion;
			adY = sHeigth - ((imageSizeY + marginOverall + marginBottom)*myProportion);
		}
		
		if(MiddleBottom){
			adX = placingx - ((imageSizeX /2) *myProportion);
			adY = sHeigth - ((imageSizeY + marginOverall + marginBottom)*myProportion);
		}
		
		if(RightBottom){
			adX = sWidth - ((imageSizeX + marginOverall + marginRight) *myProportion);
			adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) *myProportion);
		}
	}

	/// <summary>
	/// Only reacts when the quit panel is not showing; the freeze itself happens on the next OnGUI
	/// pass.
	/// </summary>
	public void OnApplicationPause(bool isPaused){
		if(!quitActive && isPaused){
			fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
			resumeActive = true;
			
			if(rayban){
				RayBanObject();
			}
			if(timeFreeze){
				setTimeFreeze = true;
			}
		}
	}

	/// <summary>
	/// dieApp keeps repeated calls from starting a second quit; it waits one frame before
	/// Application.Quit.
	/// </summary>
	IEnumerator QuitWait() {
		if(printDebug){
			Debug.Log("IEnumerator QuitWait()");
		}
		if(!dieApp){
			dieApp = true;
			for (int i = 0; i < 1; i ++){
			    yield return null;
			}
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Writes 99 so that the next Start reads 99 from the pref.
	/// </summary>
	void OnApplicationQuit () {
		if(printDebug){
			Debug.Log("void OnApplicationQuit()");
		}
		PlayerPrefs.SetInt("FromEnrty", 99);
		fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
	}
	
	/// <summary>
	/// Builds, only once thanks to the name lookup, a thin 1000x1000 box collider placed
	/// nearClipPlane + raybanDistance ahead of the main camera. amActive makes Update keep it
	/// turned to the view.
	/// </summary>
	void RayBanObject() {
		if (!GameObject.Find("RayBan Object (Quit Menu)")) {
            m_Camera = Camera.main;
            amActive = true;
           
            myContainer = new GameObject();
			myContainer.name = "RayBan Object (Quit Menu)";
            myContainer.transform.localScale = new Vector3(1000f, 1000f, 0.1f);
            myContainer.transform.position = transform.position;

            myContainer.AddComponent<BoxCollider>();
            myContainer.transform.position = m_Camera.transform.position;
            myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
        }


	}
	
	void OnGUI() {
	if(quitActive){
		// The quit panel shows when the pref is 99 or 0, or in any scene other than index 0.
		if (fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0){
		
			GUI.depth = setToFront;
			GUI.DrawTexture(new Rect(adX,adY, imageSizeX *myProportion, imageSizeY *myProportion), imageBackground);
			// Alpha 0 hides the button visuals so only the texture shows. Button rects scale by
			// myProportion*imageSize, like the panel, so the hit areas stay over the same spots.
			GUI.color = new Color(1f, 1f, 1f, 0f);
		
		
			if (GUI.Button(new Rect(adX + (8 *myProportion *imageSize), adY + (68 *myProportion *imageSize), 80*myProportion *imageSize, 56*myProportion *imageSize), "quit")) {
				
					if(savedTimeScale > 0){
						Time.timeScale = savedTimeScale;
					}
					setTimeFreeze = false;
				
					amActive = false;
					if(rayban){
						Destroy(myContainer);
					}
				
					quitActive = false;
					
				
				
				// In scene 0, both branches write 2 and quit after a frame. In later scenes it
				// loads gotoQuitLevel asynchronously instead.
				if(Application.loadedLevel == 0 && fromEntryValue == 1){
					if(printDebug){
						Debug.Log("FromEntryValue = " + fromEntryValue + " -- QuitWait");
					}
					PlayerPrefs.SetInt("FromEnrty", 2);
				    fromEntryValue = 2;
				    StartCoroutine(QuitWait());
				}
				else if(Application.loadedLevel > 0){
					
					if(printDebug){
						Debug.Log("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");
					}
					
					Application.LoadLevelAsync(gotoQuitLevel);
	
				}
				else{
					if(printDebug){
						Debug.Log("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");
					}
					PlayerPrefs.SetInt("FromEnrty", 2);
				    fromEntryValue = 2;
				    StartCoroutine(QuitWait());
				}
			}
		
			if (GUI.Button(new Rect(adX + (88 *myProportion *imageSize), adY + (68 *myProportion *imageSize), 80*myProportion *imageSize, 56*myProportion *imageSize), "more")) {
				if(savedTimeScale > 0){
						Time.timeScale = savedTimeScale;
				}
					setTimeFreeze = false;
				
					amActive = false;
					if(rayban){
						Destroy(myContainer);
					}
				
					quitActive = false;
				Application.OpenURL("market://details?id=com.example.gingerbreadrun");
			}
		
		     // Cancel always writes 99. Outside the scene-0/pref-1 case, if a "QuitController"
		     // object exists, this GameObject is deactivated and OnGUI returns at once.
		     if (GUI.Button(new Rect(adX + (168 *myProportion *imageSize), adY + (68 *myProportion *imageSize), 81 * myProportion *imageSize, 56*myProportion *imageSize), "cancel")) {
				if(savedTimeScale > 0){
						Time.timeScale = savedTimeScale;
				}
				setTimeFreeze = false;
				
				amActive = false;
				if(rayban){
					Destroy(myContainer);
				}
				
				quitActive = false;
			
		         if(Application.loadedLevel == 0 && fromEntryValue == 1){
		         
		         	PlayerPrefs.SetInt("FromEnrty", 99);
				}
				else{
					PlayerPrefs.SetInt("FromEnrty", 99);
					if(GameObject.Find("QuitController")){
						gameObject.SetActive(false);
						return;
					}
				}
			}
			else{
				if(Time.timeScale > 0){
					savedTimeScale = Time.timeScale;
					if(setTimeFreeze){
						Time.timeScale = 0;
					}
				}
			}
		}
	}
	
		// The resume panel is drawn independently of the quit panel, at 70% alpha.
		if(resumeActive){
			GUI.depth = setToFront;
			GUI.DrawTexture(new Rect(adX,adY, imageSizeX *myProportion, imageSizeY *myProportion), imageBackgroundResume);
			GUI.color = new Color(1f, 1f, 1f, .7f);
		
			// On the first resume pass time is still running, so that pass freezes first; the
			// button is drawn once timeScale is 0, or at once when timeFreeze is off.
			if(Time.timeScale > 0 ){
				savedTimeScale = Time.timeScale;
				if(setTimeFreeze){
						Time.timeScale = 0;
				}
			}
			// Its single hidden button closes both panels and restores the saved time scale.
			if ((Time.timeScale <= 0 || !setTimeFreeze) && GUI.Button(new Rect(adX + (49 *myProportion *imageSize), adY + (56 *myProportion *imageSize), 154*myProportion *imageSize, 51*myProportion *imageSize), " ")) {
				
					if(savedTimeScale > 0){
						Time.timeScale = savedTimeScale;
					}
					setTimeFreeze = false;
				
					amActive = false;
					if(rayban){
						Destroy(myContainer);
					}
				
					quitActive = false;
					resumeActive = false;
				
			}
		}
	}

	
	/// <summary>
	/// Everything up to the closing brace before amActive runs only on the frame Escape is
	/// released. That includes rereading the pref, quitting when it is 2 (or 1 in scene 0), and
	/// loading nextLevel from scene 0 when it is 99 and no load is pending.
	/// </summary>
	void Update () {
		if ( Input.GetKeyUp(KeyCode.Escape)){
			if(!resumeActive){
				quitActive = true;
				
				if(rayban){
					RayBanObject();
				}
				if(timeFreeze){
					setTimeFreeze = true;
				}
			}
		fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
		if(fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1)){
			if(fromEntryValue != 99){
				if(printDebug){
					Debug.Log("Update ----- Quit Pressed");
				}
				PlayerPrefs.SetInt("FromEnrty", 99);
			    StartCoroutine(QuitWait());
			}
		}
		
		
		if(Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel){
			SceneManager.LoadScene(nextLevel);
			
		}
			
		}
		// Points the collider's forward back toward the camera and aligns its up with the
		// camera's, so it stays square to the view.
		if (amActive){
			myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
		}
	}
}
}
