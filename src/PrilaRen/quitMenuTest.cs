using UnityEngine;
using System.Collections;

namespace PrilaRen
{
	public class quitMenuTest : MonoBehaviour {
			
		public int nextLevel = 1;
		public bool printDebug = false;
	
	    public Texture2D imageBackground;
		public bool quitActive = false;
	    public Texture2D imageBackgroundResume;
		private bool resumeActive = false;
		
		//GUI Ratio
	    private float guiRatio;

	
	//position manually 9 positions
	    private float placingx;
	    private float placingy;
		private float sWidth;
	    private float sHeigth;
	    public bool LeftTop = false;
	    public bool MiddleTop = false;
	    public bool RightTop = false;
	    public bool LeftMiddle = false;
	    public bool Middle = false;
	    public bool RightMiddle = false;
	    public bool LeftBottom = false;
	    public bool MiddleBottom = false;
	    public bool RightBottom = false;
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
		
		private Camera m_Camera;
		private bool amActive = false;
		
		private GameObject myContainer;
		
		private float savedTimeScale;
	
		public bool rayban = false;
	    public float raybanDistance = 5f;
		public bool timeFreeze = true;
		private bool setTimeFreeze = false; 

		public int setToFront = -2000000;
		private int fromEntryValue = 99;
		
		private bool dieApp = false;
		
	    void Start()
		{
			fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
            sWidth = Screen.width;
            sHeigth = Screen.height;
			placingx = sWidth/2;
			placingy = sHeigth/2;
						
			if(sWidth > sHeigth)
			{
				imageSize = imageSizeLandscape;
			}
			else
			{
				imageSize = imageSizePortrait;
			}
			
		    //set image position and proportion in ajustment to immage to screensize
		    float screenRatioHeight = (float) Screen.height / imageBackground.height;
		    float screenRatioWidth = (float) Screen.width / imageBackground.width;
	      	imageSizeY = imageBackground.height/2f * imageSize;
		    imageSizeX = imageBackground.width/2f * imageSize;
		  
			if(screenRatioHeight < screenRatioWidth)
			{
				myProportion = screenRatioHeight;
			}
			else
			{
				myProportion = screenRatioWidth;
			}
			
			createImage();	
		}
	
		void createImage()
		{
			
	 		
	 		if(LeftTop)
	 		{
 		    	adX = (marginOverall + marginLeft) * myProportion;
		        adY = (marginOverall + marginTop) * myProportion;   
	  		}
			if(MiddleTop)
	 		{
 		    	adX = placingx - (imageSizeX/2f * myProportion);
		        adY = (marginOverall + marginTop) * myProportion;   
	  		}
			if(RightTop)
	 		{
 		    	adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion);
		        adY = (marginOverall + marginTop) * myProportion;   
	  		}
			if(LeftMiddle)
	 		{
 		    	adX = (marginOverall + marginLeft) * myProportion;
		        adY = placingy - (imageSizeY/2f * myProportion);    
	  		}
			if(Middle)
	 		{
 		    	adX = placingx - (imageSizeX/2f * myProportion);
		        adY = placingy - (imageSizeY/2f * myProportion);   
	  		}
			if(RightMiddle)
	 		{
 		    	adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion);
		        adY = placingy - (imageSizeY/2f * myProportion);   
	  		}
			if(LeftBottom)
	 		{
 		    	adX = (marginOverall + marginLeft) * myProportion;
		        adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);    
	  		}
			if(MiddleBottom)
	 		{
 		    	adX = placingx - (imageSizeX/2f * myProportion);
		        adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);    
	  		}
			if(RightBottom)
	 		{
 		    	adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion);
		        adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);   
	  		}

		}
		#if UNITY_ANDROID
		public void OnApplicationPause(bool isPaused)
		{	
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
		#endif
			
	    IEnumerator QuitWait()
	    {
			if(printDebug)
			{
				Debug.Log("IEnumerator QuitWait()");
			}       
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
			PlayerPrefs.SetInt("FromEnrty", 99);
			fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
			PlayerPrefs.Save();
            System.Diagnostics.Process.GetCurrentProcess().Kill(); //beende app komplett vor display Unity logo
			
		}
		
		
		void RayBanObject()
	    {
		   if (!GameObject.Find("RayBan Object (Quit Menu)"))
		   {
	        m_Camera = Camera.main;
				amActive = true;
	        
	        myContainer = new GameObject();
		   myContainer.name = "RayBan Object (Quit Menu)";
			myContainer.transform.localScale = new Vector3(1000 ,1000 ,0.1f);

			myContainer.transform.position = transform.position;
			
	        myContainer.AddComponent<BoxCollider>();
			
			 myContainer.transform.position = m_Camera.transform.position;
            myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
			
		   }
       }
		
		void OnGUI()
		{		
			if(quitActive)
			{
				if(fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0) //99 means no Entry_Page (Start_Menu) the scene is loaded! 0: reset or never stored
				{
				  float adBackgroundSizeX = imageSizeX * myProportion;
				  float adBackgroundSizeY = imageSizeY * myProportion;

					//set quit menu image
					GUI.depth = setToFront;
					GUI.DrawTexture(new Rect(adX, adY, adBackgroundSizeX, adBackgroundSizeY), imageBackground);
					//show quit buttons
					GUI.color = new Color(1,1,1,0);
					  
					if (GUI.Button(new Rect(adX + (8 * myProportion * imageSize), adY + (68 * myProportion * imageSize), (80 * myProportion * imageSize), (56 * myProportion * imageSize)), "quit"))
					{
						//quiutbutton settings
						if(savedTimeScale > 0f)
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
						//if entry page then wait otherwiese go to post ad level
						if(Application.loadedLevel == 0 && fromEntryValue == 1) //equals == EntryPage loaded and PreAd not! == MenueAd [QUIT PRESSED]
						{
							if(printDebug)
							{
								Debug.Log("FromEntryValue = " + fromEntryValue + " -- QuitWait");
							}

							PlayerPrefs.SetInt("FromEnrty", 2); //2 means Entry_Page &&& PreAd is shown
							fromEntryValue = 2;
							StartCoroutine(QuitWait());
						}
						else if(Application.loadedLevel > 0)
						{
							if(printDebug)
							{
								Debug.Log("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");
							}

							Application.LoadLevelAsync(gotoQuitLevel);
						}
						else
						{
							if(printDebug)
							{
								Debug.Log("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");
							}
							PlayerPrefs.SetInt("FromEnrty", 2); //2 means Entry_Page &&& PreAd is shown
							fromEntryValue = 2;
							StartCoroutine(QuitWait());	
						}
					} 
				
					if (GUI.Button(new Rect(adX + (88 * myProportion * imageSize), adY + (68 * myProportion * imageSize), (80 * myProportion * imageSize), (56 * myProportion * imageSize)), "more"))
					{
						//moreappbutton settings
						if(savedTimeScale > 0f)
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
						Application.OpenURL("market://details?id=com.example.moreapps");
					} 
				
					if (GUI.Button(new Rect(adX + (168 * myProportion * imageSize), adY + (68 * myProportion * imageSize), (81 * myProportion * imageSize), (56 * myProportion * imageSize)), "cancel"))
					{
						//cancelbutton settings
						if(savedTimeScale > 0f)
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
						//see if entry page Play buttons or setting buttons or pause menu buttons...
						if(Application.loadedLevel == 0 && fromEntryValue == 1)
						{
							PlayerPrefs.SetInt("FromEnrty", 99);
						}
						else
						{
							PlayerPrefs.SetInt("FromEnrty", 99); //99 because unimportant otherwise quit wird sofort gemacht beim test!!!!!!!!!!
							if(GameObject.Find("QuitController"))
							{
								gameObject.SetActive(false);
								return;
							}
						}
					}
					else
					{
						if(Time.timeScale > 0f)
						{
							savedTimeScale = Time.timeScale;
							
							if(setTimeFreeze)
							{
								Time.timeScale = 0f;
							}
						}
					}
				}
			}
			
			if(resumeActive)
			{
			  float adBackgroundSizeX = imageSizeX * myProportion;
			  float adBackgroundSizeY = imageSizeY * myProportion;
				
				GUI.depth = setToFront;
				GUI.DrawTexture(new Rect(adX, adY, adBackgroundSizeX, adBackgroundSizeY), imageBackgroundResume);
				//show quit buttons
				GUI.color = new Color(1,1,1,0.7f);
				if(Time.timeScale > 0f)
				{
					savedTimeScale = Time.timeScale;
					
					if(setTimeFreeze)
					{
						Time.timeScale = 0f;
					}
				}
				if(Time.timeScale <= 0f || !setTimeFreeze)
				if (GUI.Button(new Rect(adX + (49 * myProportion * imageSize), adY + (56 * myProportion * imageSize), (154 * myProportion * imageSize), (51 * myProportion * imageSize)), " "))
				{
					if(savedTimeScale > 0f)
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
	
		}
	
		void Update()
		{	    
			if(Input.GetKeyUp(KeyCode.Escape))
	        {	
				if(!resumeActive)
				{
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
				if(fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1)) //[QUIT PRESSED]{ (fromEntryValue == 1 && PreAd hidden) || (2 && origenal quit screen to be tested) }
				 {
					if(fromEntryValue != 99) 
					{
						if(printDebug)
						{
							Debug.Log("Update ----- Quit Pressed");
						}

						PlayerPrefs.SetInt("FromEnrty", 99); //fromEntryValue = 2 = QUIT BUTTON HAS BEEN PRESSED 
						StartCoroutine(QuitWait());									
					}

				}
			
				if(Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel) //4. wird nach 3. aufgerufen und geht zur PreAd 
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(nextLevel);
				}
	          
	        }
			
			
			if(amActive == true)
			{
			    myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
			}
		
		}
	}
}
