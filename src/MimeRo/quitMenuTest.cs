/*
 * Shows an on-screen exit panel when Escape is released and a resume panel when the application is
 * paused, using immediate-mode GUI drawn over the scene. Start works out one panel rectangle from
 * the screen size, one of nine anchor flags and the margins, and both panels share it. Update and
 * OnApplicationPause set quitActive or resumeActive, and OnGUI draws whichever is set. While a
 * panel shows, Time.timeScale can be frozen; the value saved in savedTimeScale is put back when a
 * button is pressed. The PlayerPrefs integer "FromEnrty" chooses what Escape and the quit button
 * do. An optional box collider held in front of the main camera is created with a panel and
 * destroyed by its buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MimeRo
{
public class quitMenuTest : MonoBehaviour {
	public bool			printDebug = false;
	public Texture2D 	imageBackground;		// Double Choose Panel, exit game
	public bool			quitActive = false;
	public Texture2D 	imageBackgroundResume;	// Double Choose Panel, return game
	public int			nextLevel = 1;
	
	/// <summary>
	/// Set only by OnApplicationPause; while it is true, Escape does not open the exit panel.
	/// </summary>
	bool	resumeActive = false;
	float 	guiRatio;
	
    float	placingx;
	float	placingy;
	float	sWidth;
	float	sHeigth;
	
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
	float imageSize;
	
	float myProportion;
	float adX;
	float adY;
	
	/// <summary>
	/// Half the texture size times imageSize, in texture pixels before screen scaling: a 400x200
	/// texture with imageSize 1 gives 200 by 100.
	/// </summary>
	float imageSizeY;
	float imageSizeX;
	
	public int gotoQuitLevel;
	
	public float raybanDistance = 5f;
	public bool timeFreeze = true;
	
	/// <summary>
	/// Passed to GUI.depth; lower depth values draw on top of other OnGUI scripts.
	/// </summary>
	public int setToFront = -2000000;
	
	
	Camera	m_Camera;
	bool	amActive = false;
	GameObject 	myContainer;
	/// <summary>
	/// Captured just before freezing, and restored only when above zero.
	/// </summary>
	float	savedTimeScale;
	
	public bool	rayban;
	
	
	bool	setTimeFreeze = false;
	
	/// <summary>
	/// Cached copy of the "FromEnrty" preference, refreshed in Start, on pause and on each Escape;
	/// GetInt gives 0 when the key has never been stored.
	/// </summary>
	int		fromEntryValue = 99;
	
	/// <summary>
	/// Makes QuitWait run its quit only once, even if it is started twice.
	/// </summary>
	bool	dieApp = false;
	void Start (){
		fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
		sWidth = Screen.width;
		sHeigth = Screen.height;
	
		placingx = sWidth / 2;
    	placingy = sHeigth / 2;
		
		// going portrait or landscape ??
		if (sWidth > sHeigth) {
			imageSize = imageSizeLandscape;
		} else imageSize = imageSizePortrait;
		
		
		// Scale factor that fits the background texture inside the screen: the smaller of the
		// height and width ratios. Example: a 1920x1080 screen and a 400x200 texture give
		// ratioY=5.4 and ratioX=4.8, so 4.8 is used.
		float ratioY = (float)Screen.height / imageBackground.height ;
		float ratioX = (float)Screen.width / imageBackground.width ;
		
		
		imageSizeY = imageBackground.height/2f * imageSize;
		imageSizeX = imageBackground.width/2f * imageSize;
		
		if (ratioY < ratioX) {
			myProportion = ratioY;
		} else myProportion = ratioX;
		
		createImage ();
		
	}
	void createImage () {
		
		// The flags are tested in order, so the last true flag wins; if none is set, adX and adY
		// stay 0 and the panel sits at the top left.
		if(LeftTop) {
			adX = ((marginOverall + marginLeft) * myProportion) ;
			adY = ((marginOverall + marginTop) * myProportion) ;
		}
		
		if(MiddleTop) {
			adX = placingx - (imageSizeX/2 * myProportion);
			adY = ((marginOverall + marginTop) * myProportion) ;
			
		}
		
		if(RightTop) {
			// Puts the panel's right edge at the right margin: with a 1920 screen, imageSizeX 200,
			// total margin 10 and proportion 4.8, adX = 1920 - 210*4.8 = 912.
			adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion);
			adY = ((marginOverall + marginTop) * myProportion) ;
		}
		
		if(LeftMiddle) {
			adX = ((marginOverall + marginLeft) * myProportion);
			adY = placingy - ((imageSizeY/2 * myProportion));
		}
		
		if(Middle) {
			adX = placingx - ( imageSizeX /2 * myProportion);
			adY = placingy - ( imageSizeY /2 * myProportion);
		}
		if(RightMiddle) {
			adX = sWidth - ((imageSizeX + marginOverall + marginRight)  * myProportion);
			adY = placingy - ( imageSizeY  /2 * myProportion);
		}
		
		if(LeftBottom) {
			adX = ( (marginOverall + marginLeft) * myProportion);
			adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);
		}
		
		if(MiddleBottom) {
			adX = placingx -  ( imageSizeX /2 * myProportion);
			adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);
		}
		
		if(RightBottom) {
			adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion);
			adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);
		}	
		
	}
	
	
	public	void	OnApplicationPause (bool isPaused) {
		// A pause while the exit panel is open does not bring up the resume panel.
		if (!quitActive && isPaused) {
			fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
			resumeActive = true;
			if(rayban) RayBanObject();
			if(timeFreeze) setTimeFreeze = true;
		}
	}
	
	/// <summary>
	/// Waits one frame, then calls Application.Quit.
	/// </summary>
	IEnumerator QuitWait () {
		
		if(printDebug) Debug.Log ("IEnumerator QuitWait()");
		
		if (!dieApp){
			dieApp = true;
			for (int i = 0; i < 1; i++) {
			    yield return null;
			}
			Application.Quit ();
			}
		
	}
	
	/// <summary>
	/// Writes 99 so the next launch reads a reset state, saves it, then ends the process directly.
	/// </summary>
	void OnApplicationQuit () {
		if(printDebug) Debug.Log ("void OnApplicationQuit()");
		
		PlayerPrefs.SetInt ("FromEnrty", 99);
		
        fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
		PlayerPrefs.Save ();
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	/// <summary>
	/// Looking up the name first keeps a second container from being made; the 1000x1000x0.1 scale
	/// gives its BoxCollider a thin, wide wall.
	/// </summary>
	void RayBanObject () {
		if(!GameObject.Find("RayBan Object (Quit Menu)")){
			m_Camera = Camera.main;
			amActive = true;
			myContainer = new GameObject();
			myContainer.name = "RayBan Object (Quit Menu)";
			myContainer.transform.localScale = new Vector3(1000f, 1000f, 0.1f);
			myContainer.transform.position = transform.position;
			myContainer.AddComponent<BoxCollider>();
			// This replaces the position set two lines above; the wall ends up raybanDistance
			// beyond the camera's near clip plane.
			myContainer.transform.position = m_Camera.transform.position;
			myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
		}
	}
	
	void	OnGUI () {
				
		if (quitActive) {
			// In scene 0 the exit panel is only drawn when the stored entry state is 99 or 0 (reset,
			// or never stored).
			if (fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0) {
				GUI.depth = setToFront;
				GUI.DrawTexture(new Rect(adX,adY, imageSizeX * myProportion , imageSizeY * myProportion), imageBackground);
				
				// Zero alpha hides the buttons, leaving them as click areas over the art in the
				// panel texture.
				GUI.color = new Color (1f,1f,1f,0f);
				
				
				// quit
				if (GUI.Button (new Rect((adX + (8 * myProportion *imageSize)),(adY + (68 * myProportion * imageSize)), 80 * myProportion * imageSize , 56 * myProportion * imageSize),"quit")) {
					if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
					
					setTimeFreeze = false;
					
					amActive = false;
					if(rayban) Destroy(myContainer);
					quitActive = false;
					
					
					// In scene 0 with state 1, state 2 is stored and the app quits; any other
					// scene loads gotoQuitLevel and keeps running.
					if (Application.loadedLevel == 0 && fromEntryValue == 1) {
									
						if(printDebug) Debug.Log ("FromEntryValue = " + fromEntryValue + " -- QuitWait");
						PlayerPrefs.SetInt ("FromEnrty", 2);
						
		            	fromEntryValue = 2;
						StartCoroutine (QuitWait());
					
	
					} else if (Application.loadedLevel >0) {
						if(printDebug) Debug.Log ("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");
						Application.LoadLevelAsync (gotoQuitLevel);
					} else {
						if(printDebug) Debug.Log ("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");
						PlayerPrefs.SetInt ("FromEnrty", 2);
		            	fromEntryValue = 2;
						StartCoroutine (QuitWait());
						
	
					}
				}
				
				
				// more
				if (GUI.Button (new Rect((adX + (88*myProportion*imageSize)),(adY + (68 * myProportion * imageSize)), (80 * myProportion *imageSize ), 56 * myProportion * imageSize), "more")) {
					
					if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
					
					setTimeFreeze = false;
					
					amActive = false;
					if(rayban) Destroy(myContainer);
					quitActive = false;
					
						Application.OpenURL ("market://details?id=com.example.gingerbreadrun");
						
				}
				
				// cancel
				if (GUI.Button (new Rect((adX + (168*myProportion*imageSize)),(adY + (68 * myProportion * imageSize)), (81 * myProportion *imageSize) , 56 * myProportion * imageSize), "cancel")) {
					if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
					
					setTimeFreeze = false;
					
					amActive = false;
					if(rayban) Destroy(myContainer);
					quitActive = false;
					
					// Both branches store 99; the second one also disables this object and returns
					// when a "QuitController" object exists, so the resume panel is not drawn that
					// frame.
					if (Application.loadedLevel == 0 && fromEntryValue == 1) {
						
						PlayerPrefs.SetInt ("FromEnrty", 99);
						
					} else {
					
						PlayerPrefs.SetInt ("FromEnrty", 99);	
					
						if(GameObject.Find ("QuitController")) {
							gameObject.SetActive(false);
							return;
						}
					
					}
				
					
				} else if (Time.timeScale > 0) {
					// This runs whenever cancel is not pressed, so time freezes on the first frame
					// the exit panel is drawn.
					savedTimeScale = Time.timeScale;
					if (setTimeFreeze) Time.timeScale = 0f;
				}
				
			}
		}
		
		// for Resume Dialog ---------------------------------------------------
		if (resumeActive) {
			GUI.depth = setToFront;
			GUI.DrawTexture(new Rect(adX,adY, imageSizeX * myProportion , imageSizeY * myProportion), imageBackgroundResume);
				
			GUI.color = new Color (1f,1f,1f, 0.7f);
				// resume
				if (Time.timeScale > 0) {
					savedTimeScale = Time.timeScale;
					if (setTimeFreeze) Time.timeScale = 0f;
				}
				// The button has a blank label and shows only once time is stopped, or when no
				// freeze was asked for.
				if ((Time.timeScale <= 0 || !setTimeFreeze) && GUI.Button (new Rect((adX + (49*myProportion*imageSize)), 
        								(adY + (56 * myProportion * imageSize)), 
        								(154 * myProportion *imageSize) , 
        								51 * myProportion * imageSize), 
                             		" ")) {
					if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
					
					setTimeFreeze = false;
					
					amActive = false;
					if(rayban) Destroy(myContainer);
					quitActive = false;
		            resumeActive = false;
			}
		}
	}
		
		
		void Update () {

			// When Quit Pressed -----------------------------------------------------------
			if (Input.GetKeyUp(KeyCode.Escape)) {
				
				
				// Escape during the resume panel skips opening the exit panel but still runs the
				// state checks below.
				if (!resumeActive) {
					quitActive = true;
					if(rayban) RayBanObject();
					if(timeFreeze) setTimeFreeze = true;
				}
				
				fromEntryValue = PlayerPrefs.GetInt ("FromEnrty");
							
				// With state 2, or state 1 in scene 0, a second Escape quits at once without
				// waiting for the panel.
				if (fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1)){
					if (fromEntryValue != 99) {
						if(printDebug) Debug.Log ("Update ----- Quit Pressed");
						PlayerPrefs.SetInt ("FromEnrty", 99);
						StartCoroutine (QuitWait());
					}
				}
		        
				
				
		        // In scene 0 with state 99, Escape loads nextLevel unless a level is already
		        // loading.
		        if (Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel) {
		            UnityEngine.SceneManagement.SceneManager.LoadScene(nextLevel);
		        }
				
				}
				
				// The Ray Ban Magic
				if (amActive) {
					// Turns the wall each frame so it faces the camera, using the camera's up as
					// its own up.
					myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * Vector3.back,
					    m_Camera.transform.rotation * Vector3.up);
				}
			
		}
	}
}
