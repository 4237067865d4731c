using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;


namespace DorroRix {
/// <summary>
/// - Elements in this script
/// RayBan
/// Draw Quit Menu Code
/// Position Quit Menu Code: auto positioning
/// Update code: quit key and escape key
/// </summary> 
public class quitMenuTest : MonoBehaviour 
{
	//debug
	public bool printDebug;
	//quit menu
	public Texture2D imageBackground;
	public bool quitActive;
	//resume menu
	public Texture2D imageBackgroundResume;
	private bool resumeActive;
	//raycast active
	public bool rayban;
	//if the rayban is going to interfere with no en/disable mouse input when scripts on pauser
	public int nextLevel = 1;			//the next level after the game exe sequence
	//Position--------------------------------------------
	//position on the screen
	private  float guiRatio;
	private  float placingx;
	private  float placingy;
	private  float sWidth;
	private  float sHeigth;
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
	//imageSizeOnScreen-------
	public float imageSizeLandscape;
	public float imageSizePortrait;
	private float imageSize;
	//proportion--------------
	private float myProportion;
	private float adX;
	private float adY;
	private float imageSizeY;
	private float imageSizeX;
	//-------------------------
	//Quit Game
	public int gotoQuitLevel;
	//raban-------------------
	private Camera m_Camera;
	private  bool amActive;
	private  GameObject myContainer;
	private float savedTimeScale;
	public float raybanDistance = 5f;
	public int setToFront = -2000000;
	public bool timeFreeze = true;
	private bool setTimeFreeze;
	//quit on escape----------
	private bool dieApp;
	private int fromEntryValue = 99;
		
		
	#region Setup
	
	// Use this for initialization
	void Start () {
		//from entry--
		fromEntryValue = PlayerPrefs.GetInt("FromEnrty");			
		
		//only position for ad code---
		sWidth = Screen.width;
		sHeigth = Screen.height;
		 placingx = sWidth /2;
		 placingy = sHeigth/2;
		if (sWidth > sHeigth)
		{
		   imageSize = imageSizeLandscape;
		}
		else
		{
		   imageSize = imageSizePortrait;
		}
	
		// The background is scaled by the smaller of the two screen-to-texture ratios so it fits
		// both ways. For example, a 1920x1080 screen and a 512x256 texture give 4.22 and 3.75, so
		// 3.75 is used.
		float ratioY = (float)Screen.height/imageBackground.height;
		float ratioX = (float)Screen.width/imageBackground.width;
		
		// This is half the texture size times the orientation factor. A 512 px width at imageSize
		// 1 gives 256 before myProportion is applied.
		imageSizeY = (float)imageBackground.height/2*imageSize;
		imageSizeX = (float)imageBackground.width/2*imageSize;
		
		if(ratioY<ratioX)
		{
		  myProportion = ratioY;
		}
		else 
		{
		  myProportion = ratioX;
		}
		
		//place the block depending on the screen size
		createImage();
	}
	
	/// <summary>
	/// When several position flags are set, the last true one in this order wins. With none set,
	/// adX and adY stay 0, which is the top-left corner.
	/// </summary>
	void createImage()
	{
			//place the block depending on the screen size
		if(LeftTop)
		{
			adX = (marginOverall+marginLeft)*myProportion;
			adY = (marginOverall+marginTop)*myProportion; 
		}
		if(MiddleTop)
		{
			adX = placingx-(imageSizeX/2)*myProportion;
			adY = (marginOverall+marginTop)*myProportion; 
		}
		if(RightTop)
		{
			adX = sWidth-((imageSizeX+marginOverall+marginRight)*myProportion);
			adY = (marginOverall+marginTop)*myProportion; 
		}
		if(LeftMiddle)
		{
			adX = (marginOverall+marginLeft)*myProportion;
			adY = placingy-(imageSizeY/2)*myProportion; 
		}
		if(Middle)
		{
			adX = placingx-(imageSizeX/2)*myProportion;
			adY = placingy-(imageSizeY/2)*myProportion; 
		}
		if(RightMiddle)
		{
			adX = sWidth-((imageSizeX+marginOverall+marginRight)*myProportion);
			adY = placingy-(imageSizeY/2)*myProportion; 
		}
		if(LeftBottom)
		{
			adX = (marginOverall+marginLeft)*myProportion;
			adY = sHeigth-((imageSizeY+marginOverall+marginBottom)*myProportion); 
		}
		if(MiddleBottom)
		{
			adX = placingx-((imageSizeX/2)*myProportion);
			adY = sHeigth-((imageSizeY+marginOverall+marginBottom)*myProportion); 
		}
		if(RightBottom)
		{
			adX = sWidth-((imageSizeX+marginOverall+marginRight)*myProportion);
			adY = sHeigth-((imageSizeY+marginOverall+marginBottom)*myProportion); 
		}
	}
	
	#endregion Setup
	
	#region Pause
	
	//code for quit() not iOS
	public void OnApplicationPause (bool isPaused)
	{
		// The resume screen is not shown over an open quit menu, so the two never stack.
		if(!quitActive && isPaused)
		{	
		   fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
		   resumeActive = true;
		   if(rayban)
		   {
			  RayBanObject();
		   }
		   if(timeFreeze)
		   {
			  setTimeFreeze = true;
		   }
		}
	}

	#endregion Pause
	
	#region Quit Sequencing
	
	IEnumerator QuitWait()
	{
		if(printDebug)
		{
			Debug.Log("IEnumerator QuitWait()");
		}
		//Wait a frame before quitting
		if(!dieApp)
		{
			dieApp = true;
			// Waiting one frame lets this frame's GUI and PlayerPrefs writes finish before
			// Application.Quit. dieApp stops a second coroutine from quitting twice.
			yield return null;
			Application.Quit();  
		}
	}
	
	//in case android does not use OnApplicationPause() then this will close app
	void OnApplicationQuit()
	{
		if(printDebug)
		{
		   Debug.Log("void OnApplicationQuit()");
		}
		// The entry value is reset to 99 so the next launch starts in the default state, and then
		// the process is killed outright.
		PlayerPrefs.SetInt("FromEnrty",99);
		fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
		PlayerPrefs.Save();
		Process.GetCurrentProcess().Kill();
	}
	
	#endregion Quit Sequencing
	
	#region Raycast Object
	
	//rayban code
	void RayBanObject()
	{
	  // The find-by-name check ensures only one blocker exists, because every open path calls this
	  // method.
	  if(GameObject.Find("RayBan Object (Quit Menu)") == null)		
	  {
		m_Camera = Camera.main;
	    amActive = true;
	    myContainer = new GameObject();
	    myContainer.name = "RayBan Object (Quit Menu)";
	    // This wide, thin box collider sits ahead of the camera past its near plane and catches
	    // raycasts so clicks do not reach the scene behind the menu.
	    myContainer.transform.localScale = new Vector3(1000,1000,0.1f);
	    myContainer.transform.position = transform.position;
	    myContainer.AddComponent< BoxCollider>();
	    //container is placed relative to the camera
		myContainer.transform.position = m_Camera.transform.position;
		myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
	  }	
	}
	#endregion Raycast Object
	
	//os menu system--------------------------
	void OnGUI()
	{
		#region Quit Menu
		
		if(quitActive)
		{	
			//from entry--
			if(fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0)
			{
				GUI.depth = setToFront;
				GUI.DrawTexture(new Rect(adX,adY,imageSizeX*myProportion,imageSizeY*myProportion),imageBackground);
		   	
				//clear button colors
				GUI.color = new Color (1,1,1,0);
				
				//Quit Button
				if(GUI.Button(new Rect(adX+(8*myProportion)*imageSize, adY+(68*myProportion)*imageSize, (80*myProportion)*imageSize, (56*myProportion)*imageSize),"quit"))
				{
					// savedTimeScale stays 0 if the menu closes before a freeze pass ran;
					// restoring only a positive value avoids leaving the game stopped.
					if(savedTimeScale > 0)
					{
						Time.timeScale = savedTimeScale;
					}
					setTimeFreeze = false;
				    amActive = false;
				    if(rayban)
				    {
				       Destroy(myContainer);
				    }
					quitActive = false;
					
					// Only a first-scene quit while the stored entry value is 1 closes the app;
					// any other scene loads gotoQuitLevel instead. The value is set to 2 before
					// quitting so a later Escape in Update also takes the quit path.
					if(Application.loadedLevel == 0 && fromEntryValue == 1)
					{
						if(printDebug)
						{
							Debug.Log ("FromEntryValue = "+fromEntryValue +" -- QuitWait");
						}
						PlayerPrefs.SetInt("FromEnrty", 2);
						fromEntryValue = 2;
						StartCoroutine(QuitWait()); 
					}
					else  if(Application.loadedLevel > 0)
					{
						if(printDebug)
						{
							Debug.Log ("FromEntryValue = "+fromEntryValue +" -- GoToPostAd");
						}
						Application.LoadLevelAsync(gotoQuitLevel);
					}
					else 
					{
						if(printDebug)
						{
							Debug.Log ("ELSE FromEntryValue = "+fromEntryValue +" -- QuitWait");
						}
						PlayerPrefs.SetInt("FromEnrty", 2);
						fromEntryValue = 2;
						StartCoroutine(QuitWait());
					}
				}
			
				//other game button
				if(GUI.Button(new Rect(adX+(88*myProportion)*imageSize, adY+(68*myProportion)*imageSize, (80*myProportion)*imageSize, (56*myProportion)*imageSize),"more"))
				{
					if(savedTimeScale > 0)
					{
						Time.timeScale = savedTimeScale;
					}
					setTimeFreeze = false;
				  amActive = false;
				    if(rayban)
				    {
				       Destroy(myContainer);
				    }
					quitActive = false;
				   Application.OpenURL("market://details?id=com.example.moregames");
				}
	
				//cancel Button
				if(GUI.Button(new Rect(adX+(168*myProportion)*imageSize, adY+(68*myProportion)*imageSize, (81*myProportion)*imageSize, (56*myProportion)*imageSize),"cancel"))
				{
					if(savedTimeScale > 0)
					{
						Time.timeScale = savedTimeScale;
					}
					setTimeFreeze = false;
				    amActive = false;
				    if(rayban)
				    {
				       Destroy(myContainer);
				    }
					quitActive = false;
					
		    		if(Application.loadedLevel == 0 && fromEntryValue == 1)
		    		{	
		  	   			PlayerPrefs.SetInt("FromEnrty", 99);
		    		}
		    		else 
		    		if(!GameObject.Find("QuitController"))
		    		{
						PlayerPrefs.SetInt("FromEnrty",99);
		    		}
					else 
					{
		    			PlayerPrefs.SetInt("FromEnrty",99);
		    			// When a QuitController object exists, this menu object turns itself off
		    			// and returns at once, so nothing else is drawn this pass.
		    			gameObject.SetActive(false);
		    			return;
					}
				}else {
					// This branch runs on every GUI event while no cancel click happened, so the
					// current time scale is saved before freezing. The > 0 check keeps a frozen 0
					// from overwriting the saved scale, which the buttons restore.
					if(Time.timeScale > 0)
					{
						savedTimeScale = Time.timeScale;
					}
					if(setTimeFreeze)
					{
						Time.timeScale = 0;
					}
					}
			}
		}
		
		#endregion Quit Menu
		
		#region Resume Menu
		
		if(resumeActive)
		{
			GUI.depth = setToFront;
			GUI.DrawTexture(new Rect(adX,adY,imageSizeX*myProportion,imageSizeY*myProportion),imageBackgroundResume);

			GUI.color = new Color (1,1,1,0.7f);
			
				// While time is still running, the first pass saves the scale and freezes it. The
				// resume button is drawn once Time.timeScale is 0, or at once with timeFreeze off.
				if(Time.timeScale > 0)
				{
					savedTimeScale = Time.timeScale;
					if(setTimeFreeze)
					{
						Time.timeScale = 0;
					}
				}
				if(Time.timeScale <= 0 || !setTimeFreeze)
			if(GUI.Button(new Rect(adX+(49*myProportion)*imageSize, adY+(56*myProportion)*imageSize, (154*myProportion)*imageSize, (51*myProportion)*imageSize)," "))
			{
				if(savedTimeScale > 0)
				{
					Time.timeScale = savedTimeScale;
				}
				setTimeFreeze = false;
			    amActive = false;
			    if(rayban)
			    {
			       Destroy(myContainer);
			    }
				quitActive = false;
			    resumeActive = false;
			}

		}
		
		#endregion Resume Menu
		
	}
	
	#region Update
	
	void Update() 
	{
	   if (Input.GetKeyUp(KeyCode.Escape)) 
	   {
		// Escape does not open the quit menu while the resume screen is up.
		if(!resumeActive)
		{	
	       //invoke quit menu
		   quitActive = true;
		   if(rayban)
		   {
		 	  RayBanObject();
		   }
		   if(timeFreeze)
		   {
			  setTimeFreeze = true;
		   }
		}
		fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
		// An entry value of 2, or 1 while on the first scene, means a quit was already chosen, so
		// a second Escape closes the app. It is reset to 99 first so the next launch starts clean.
		if(fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1))
		{
			if(fromEntryValue != 99)
			{	
				if(printDebug)
				{
					Debug.Log ("Update ----- Quit Pressed");
				}
				PlayerPrefs.SetInt("FromEnrty", 99);
				StartCoroutine(QuitWait());	
			}
		}
		
		// On the first scene with entry value 99, Escape loads nextLevel instead of only showing
		// the menu. isLoadingLevel keeps repeated presses from starting a second load.
		if(Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel)
		{	
			UnityEngine.SceneManagement.SceneManager.LoadScene(nextLevel);
		}
	   }
		
        //raban--
        if(amActive)
        {
            //keep object to pause relative to the camera
		    myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
        }
		
    }

	#endregion Update
}
}
