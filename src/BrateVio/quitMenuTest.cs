using UnityEngine;
using System.Collections;


// This script puts up a quit menu overlay image when you press the Quit key on Android and Amazon devices (Escape key on PCs).
// The overlay has a quit, more and cancel button.  After the app is paused a resume overlay is shown instead.


namespace BrateVio
{
	public class quitMenuTest : MonoBehaviour
	{

		public bool printDebug;
		public int nextLevel = 1;							// The next level to load after the banner
		public Texture2D imageBackground;
		public bool quitActive;
		public Texture2D imageBackgroundResume;
		private bool resumeActive;

		//
		// Proportional placement -----------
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
		// ------------
		[HideInInspector] public bool rayban;						// Set to true to have RayBan collider interact with script
		[HideInInspector] public float raybanDistance = 5f;			// Distance from Main Camera to RayBan Collider
		[HideInInspector] public bool timeFreeze = true;			// Freeze game clock by setting Time.timeScale to 0
		private Camera m_Camera;
		private bool amActive;
		private GameObject myContainer;
		[HideInInspector] public int setToFront = -2000000;
		private float savedTimeScale;
		private bool setTimeFreeze;
		private int fromEntryValue = 99;

		private bool dieApp;			// Used to protect Application.Quit from double calls


		// Calculate the placement of the quit menu image
		void Start()
		{

			// The value is cached for OnGUI. It is read again on pause and on each back press
			// because other scripts may change it.
			fromEntryValue = PlayerPrefs.GetInt("FromEnrty");

			// Get size of screen for screen size and calculate portions for QuitMenu image
			sWidth = Screen.width;
			sHeigth = Screen.height;
			placingx = sWidth/2;
			placingy = sHeigth/2;
			
			// Select the Program Choices - This image is landscape
			if (sWidth > sHeigth) imageSize = imageSizeLandscape;
			// Select the Program Choices - This is a portrait image
			else if (sWidth <= sHeigth) imageSize = imageSizePortrait;
			
			// Which direction, horizontal or vertical is longer? 
			float myProportionheight = (float)Screen.height/imageBackground.height;
			float myProportionwidth = (float)Screen.width/imageBackground.width;
			
			// This is half the texture size scaled by the inspector factor; screen fit is applied
			// later through myProportion. Example: a 512-wide image at 1.0 gives 256.
			imageSizeY = imageBackground.height/2f*imageSize;
			imageSizeX = imageBackground.width/2f*imageSize;
			
			// Used for Android
			if (myProportionheight < myProportionwidth)
				myProportion = myProportionheight;
			else myProportion = myProportionwidth;
			
			// Do Calculation for Image placement
			createImage();

		}


		/// <summary>
		/// Every flag that is set overwrites adX and adY in the order listed, so the last true flag
		/// wins. With no flag set, both stay at 0 and the image sits at the top left.
		/// </summary>
		void createImage()
		{
			
			// Is this image to be place in the LeftTop position? 	
			if (LeftTop == true)
			{
				adX = (marginOverall + marginLeft) * myProportion;
				adY = (marginOverall + marginTop) * myProportion;
			}
			
			// Is this image to be place in the MidleTop position? 	
			if (MiddleTop == true)
			{
				adX = placingx - (imageSizeX/2) * myProportion;
				adY = (marginOverall + marginTop) * myProportion;
			}
			
			// Is this image to be place in the RightTop position? 	
			if (RightTop == true)
			{
				adX = sWidth - (imageSizeX + marginOverall + marginRight) * myProportion;
				adY = (marginOverall + marginTop) * myProportion;
			}
			
			// Is this image to be place in the LeftMiddle position? 
			if (LeftMiddle == true)
			{
				adX = (marginOverall + marginLeft) * myProportion;
				adY = placingy - ((imageSizeY/2)) * myProportion;
			}
			
			// Is this image to be place in the Middle position? 
			if (Middle == true)
			{
				adX = placingx - (imageSizeX/2) * myProportion;
				adY = placingy - ((imageSizeY/2)) * myProportion;
			}
			
			// Is this image to be place in the RightMiddle position? 
			if (RightMiddle == true)
			{
				adX = sWidth - (imageSizeX + marginOverall + marginRight) * myProportion;
				adY = placingy - ((imageSizeY/2)) * myProportion;
			}
			
			// Is this image to be place in the LeftBottom position? 
			if (LeftBottom == true)
			{
				adX = (marginOverall + marginLeft) * myProportion;
				adY = sHeigth - (imageSizeY + marginOverall + marginBottom) * myProportion;
			}
			
			// Is this image to be placed in the MiddleBottom position? 
			if (MiddleBottom == true)
			{
				adX = placingx - (imageSizeX/2) * myProportion;
				adY = sHeigth - (imageSizeY + marginOverall + marginBottom) * myProportion;
			}
			
			// Is this image to be placed in the RightBottom position? 
			if (RightBottom == true)
			{
				adX = sWidth - (imageSizeX + marginOverall + marginRight) * myProportion;
				adY = sHeigth - (imageSizeY + marginOverall + marginBottom) * myProportion;
			}
		}
		



		// On iPhone/iPad, Application Pause will return true when the iOS Notification Menu is generated
		public void OnApplicationPause (bool isPaused)
		{
			if (!quitActive && isPaused)
			{
				fromEntryValue = PlayerPrefs.GetInt("FromEnrty");

				resumeActive = true;
				
				// Do the required setup for RayBan Script
				if (rayban) RayBanObject();
				
				// Invoke TimeFreeze
				if (timeFreeze) setTimeFreeze = true;
				
			}
			
		}


		// Waits for a frame and then exits Application
		IEnumerator QuitWait ()
		{
			if (printDebug) Debug.Log ("IEnumerator QuitWait()");
			if (!dieApp)
			{
				dieApp = true; // indicates we are trying to exit your app
				for (int i =0; i<1 ; i++) yield return null;
				Application.Quit ();
				
			}
		}
		
		void OnApplicationQuit()
		{
			if (printDebug) Debug.Log("void OnApplicationQuit()");

			PlayerPrefs.SetInt("FromEnrty", 99);
			fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
			PlayerPrefs.Save();
			
			System.Diagnostics.Process.GetCurrentProcess().Kill (); // For those devices requiring Force Stop
		}
		

		// Sets up the RayBan collider and launches it
		void RayBanObject()
		{
			// The name lookup stops a second collider being built when pause and the back key both
			// run this setup.
			if (!GameObject.Find ("RayBan Object (Quit Menu)"))
			{
				m_Camera = Camera.main;
				
				amActive = true;
				myContainer = new GameObject();
				myContainer.name = "RayBan Object (Quit Menu)";
				// Keep position of gameobject (a collider) set to scene scale, in this case 1000: 
				myContainer.transform.localScale = new Vector3(1000f, 1000f, 0.1f); //to observe it better
				myContainer.transform.position = transform.position;
				myContainer.AddComponent<BoxCollider>();
				// Set Object near the main camera at a distance w/o clipping the camera's view
				myContainer.transform.position = m_Camera.transform.position;
				// Moved straight ahead along the camera's view by the near plane plus raybanDistance.
				myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
			}
		}
		
		void OnGUI()
		{
			if (quitActive == true)
			{
				// The menu draws only when "FromEnrty" was 99 or 0 (reset, or never stored) when last
				// read, or outside scene 0. A value of 1 or 2 in scene 0 draws nothing, and Update
				// handles quitting instead.
				if(fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0)
				{
					GUI.depth = setToFront;
					GUI.DrawTexture(new Rect (adX , adY , imageSizeX * myProportion, imageSizeY * myProportion), imageBackground);
					
					// Hidden button to the app store
					GUI.color = new Color (1f, 1f, 1f, 0f);
					
					// Quit Button
					if (GUI.Button (new Rect (adX + (8 * myProportion) * imageSize, adY + (68 * myProportion) * imageSize, (80 * myProportion) * imageSize, (56 * myProportion) * imageSize), "quit"))
					{
						// savedTimeScale is written only while timeScale is above 0, so a value of
						// 0 here means the clock was never frozen and is left alone.
						if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
						setTimeFreeze = false;
						amActive = false;
						if (rayban) Destroy (myContainer);
						quitActive = false;

						// In scene 0, quitting stores 2 under "FromEnrty" before exiting, whatever
						// the value was. In later scenes it loads gotoQuitLevel instead of
						// quitting.
						if (Application.loadedLevel == 0 && fromEntryValue == 1) 
						{
							if (printDebug) Debug.Log ("FromEntryValue = " + fromEntryValue + " -- QuitWait");
							PlayerPrefs.SetInt("FromEnrty", 2);
							fromEntryValue = 2;
							StartCoroutine(QuitWait());
						}
						else if (Application.loadedLevel > 0)
						{

							if (printDebug) Debug.Log ("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");
							Application.LoadLevelAsync (gotoQuitLevel);
						}
						else
						{
							if (printDebug) Debug.Log ("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");
							PlayerPrefs.SetInt("FromEnrty", 2);
							fromEntryValue = 2;
							StartCoroutine(QuitWait());
						}
					}
					
					// More Apps button
					if (GUI.Button (new Rect (adX + (88 * myProportion) * imageSize, adY+ (68 * myProportion) * imageSize, (80 * myProportion) * imageSize, (56 * myProportion) * imageSize), "more"))
					{
						if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
						setTimeFreeze = false;
						amActive = false;
						if (rayban) Destroy (myContainer);
						quitActive = false;

						Application.OpenURL ("market://details?id=com.example.runnergame");

					}
					
					// Cancel button
					if (GUI.Button (new Rect (adX + (168 * myProportion) * imageSize, adY+ (68 * myProportion) * imageSize, (81 * myProportion) * imageSize, (56 * myProportion) * imageSize), "cancel")) 
					{
						if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
						setTimeFreeze = false;
						amActive = false;
						if (rayban) Destroy (myContainer);
						quitActive = false;

						if (Application.loadedLevel == 0 && fromEntryValue == 1) 
						{
							PlayerPrefs.SetInt("FromEnrty", 99);
						}
						else
						{
							PlayerPrefs.SetInt("FromEnrty", 99);
							if (GameObject.Find("QuitController"))
							{
								// When an object named "QuitController" exists, this object is
								// deactivated and OnGUI returns, so the resume screen below is
								// skipped this frame.
								gameObject.SetActive(false);
								return;
							}
						}
					}
					else if (Time.timeScale > 0)
					{
						savedTimeScale = Time.timeScale;
						
						if (setTimeFreeze)	Time.timeScale = 0;
					}
				}
			}
			
			// Resume Screen ---------------------------------------------------------
			if (resumeActive == true)
			{
				GUI.depth = setToFront;
				GUI.DrawTexture(new Rect (adX , adY , imageSizeX * myProportion, imageSizeY * myProportion), imageBackgroundResume);
				
				
				// Alpha 0.7 makes the resume button partly visible, unlike the fully transparent
				// quit menu buttons.
				GUI.color = new Color (1f, 1f, 1f, 0.7f);
				// The resume button appears once time is stopped, or at once when timeFreeze is
				// off and timeScale never reaches 0.
				if (Time.timeScale > 0) 
				{
					savedTimeScale = Time.timeScale;
					
					if (setTimeFreeze)	Time.timeScale = 0;
				}
				if (Time.timeScale <= 0 || !setTimeFreeze)
				{
					// Resume button
					if (GUI.Button (new Rect (adX + (49 * myProportion) * imageSize, adY+ (56 * myProportion) * imageSize, (154 * myProportion) * imageSize, (51 * myProportion) * imageSize), " "))
					{
						if (savedTimeScale > 0) Time.timeScale = savedTimeScale;
						setTimeFreeze = false;
						amActive = false;
						if (rayban) Destroy (myContainer);
						quitActive = false;
						resumeActive = false;
					}
				}
			}
		}
		
		// Capture the Back/Escape key and open the quit menu or quit the application
		void Update()
		{
			
			// If Back/Menu Button on Android
			if (Input.GetKeyUp(KeyCode.Escape))
			{

				// set looping
				if (!resumeActive)
				{
					quitActive = true;

					// Do the required setup for RayBan Script
					if (rayban) RayBanObject();

					// Invoke TimeFreeze
					if (timeFreeze) setTimeFreeze = true;
				}

				fromEntryValue = PlayerPrefs.GetInt("FromEnrty");


				// A value of 2, or 1 in scene 0, means the back key quits right away. The inner
				// check against 99 always passes here, since neither 1 nor 2 is 99.
				if (fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1))
				{
					if (fromEntryValue  != 99)
					{
						if (printDebug) Debug.Log ("Update ----- Quit Pressed");
						PlayerPrefs.SetInt("FromEnrty", 99);
               		    StartCoroutine(QuitWait());
					}
						
				}

				// Here a back press in scene 0 with the value 99 loads nextLevel instead of
				// quitting; the isLoadingLevel check stops a second load from starting.
				if (Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel )
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(nextLevel);
				}
	
			}
			
			// RayBan Function
			if(amActive)
			{
				// Each frame the box is turned to match the camera's rotation. This runs only
				// after setup has made myContainer and m_Camera non-null.
				myContainer.transform.LookAt (myContainer.transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
			}
		}
	}
}
