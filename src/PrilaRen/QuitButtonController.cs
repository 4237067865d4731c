/*
 * A single persistent controller turns a released Escape key into a back or quit action that
 * depends on the current scene. Awake removes extra copies, Start keeps the survivor across scene
 * loads and resets the shared "FromEnrty" preference to 0, and Update handles only the frame where
 * Escape is released. In the three ad scenes it quits after one frame through QuitWait; elsewhere
 * WaitMe waits half a second and then calls myloadLevel. myloadLevel checks which named objects
 * are active and what the scene is called, then opens a quit menu, shows the level manager's group
 * page or loads another scene. The "FromEnrty" and "HomeButtonPressedInGame" preferences pass
 * state to ShowPreAd and quitMenuTest.
 */
using UnityEngine;
using System.Collections; 

namespace PrilaRen
{
	public class QuitButtonController : MonoBehaviour {
	    public bool printDebug = false;
		
		/// <summary>
		/// Scene loaded when backing out of the level manager; the separate-scenes branch also
		/// compares it with the loaded scene name to decide when to open the quit menu.
		/// </summary>
		public string sceneName = "InApp_Entry_Page";  
        public string sceneNameLevelManager = "InApp_Level_Manager";                  
		/// <summary>
		/// Prefix that gets "_LANDSCAPE", "_PORTRAIT" or "_TOOL" appended; the level-manager branch
		/// reactivates objects with these names, and the game-scene check looks for them.
		/// </summary>
		public string activatePrefabInScene = "ENTRY_PAGE";  //ENTRY_PAGE_PORTRAIT/LANDSCAPE
		
		public int setToFront = -20000000;	
	    /// <summary>
	    /// Set by the first QuitWait, so later Escape releases before the app closes don't call
	    /// Application.Quit again.
	    /// </summary>
	    private bool dieApp = false;
	  
        /// <summary>
        /// When false, myloadLevel always takes the branch that decides by inspecting scene
        /// objects; when true, it takes that branch only if both tool objects are active or the
        /// scene combines entry page and level manager.
        /// </summary>
        public bool isScenesGame = false;
        public int nextLevel = 0;

        /// <summary>
        /// Used as a 0/1 flag. Start sets it once, and the object persists, so it reflects the
        /// scene that was loaded when this controller started, not scenes loaded later.
        /// </summary>
        private int sceneGameWithEntryManagerInSameScene = 0;
        private bool escapeClicked;
  

	void Awake ()
	{
       // FindObjectsOfType counts this instance too, so a count of 2 means an earlier survivor
       // exists and this newer copy is removed.
       if ( FindObjectsOfType( GetType () ).Length >= 2 )
         {
           Destroy ( this.gameObject );
           return; 
         } 
	}
	
	void Start () {
	
	    DontDestroyOnLoad( this.gameObject );
        if (isScenesGame && Application.loadedLevelName == "Entry_Page and Level_Manager")
        {
            sceneGameWithEntryManagerInSameScene = 1;
        }
        else
        {
            sceneGameWithEntryManagerInSameScene = 0;
        }
  		// Other scripts set this to 1, 2 or 99 as the quit flow advances; 0 is the starting state
  		// they read as not coming from the entry page.
  		PlayerPrefs.SetInt("FromEnrty", 0);
	}

    void Update()
    {
        // Destroy takes effect at the end of the frame, so Escape handling below still runs in
        // this frame.
        if (Application.loadedLevelName.Contains("InApp_Entry_Page"))
        {
            Destroy(gameObject);
        }

       escapeClicked = false;

        // The key-down branch is empty, so the press frame ends with escapeClicked still false.
        // Only the release frame sets it, and every other frame returns here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            escapeClicked = true;
        }
        else
        {
            return;
        }

		if(escapeClicked)
        {
			if(printDebug)
			{
				Debug.Log("Update() escape");
			}
			
            if (Application.loadedLevelName == "PrePostAd" || Application.loadedLevelName == "PreAd" || Application.loadedLevelName == "PreAdPostAd")
            {
                StartCoroutine(QuitWait());
            }
            else
            {
				if(printDebug)
				{
					Debug.Log("Update() myloadLevel");
				} 
                // WaitForSeconds counts scaled time, so myloadLevel is not reached while
                // Time.timeScale is 0.
                StartCoroutine(WaitMe());

            }

        }


    }


    
    IEnumerator WaitMe()
    {
        yield return new WaitForSeconds(.5f);
        myloadLevel();

    }

    void OnApplicationPause(bool isPaused)
    {
         
        if(printDebug)
        {
            Debug.Log("OnApplicationPause");
        }     
 
    }
    
    /// <summary>
    /// Waits waitframes frames (one at the current value) and then quits; the dieApp check turns
    /// repeated starts into no-ops.
    /// </summary>
    IEnumerator QuitWait()
    {
		if(printDebug)
		{
			Debug.Log("QuitWait()");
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
			Debug.Log("OnApplicationQuit()");
		}                
    }

    /// <summary>
    /// Runs half a second after Escape is released. Each branch either returns or ends by loading a
    /// scene, opening a quit menu or changing the level manager page.
    /// </summary>
    void myloadLevel()
    {

        if (!isScenesGame || (isScenesGame && GameObject.Find("ENTRY_PAGE_TOOL") && GameObject.Find("LEVEL_MANAGER_TOOL")) || sceneGameWithEntryManagerInSameScene == 1)
        {
            if (printDebug)
            {
                Debug.Log("t0");
            }
  
            // GameObject.Find only sees active objects, so these checks test what is currently
            // shown, not what the scene contains.
            if (GameObject.Find("ENTRY_PAGE_PORTRAIT") || GameObject.Find("ENTRY_PAGE_LANDSCAPE"))
            {
                if (GameObject.Find("ENTRY_PAGE_TOOL") && (!GameObject.Find("LEVEL_MANAGER_TOOL") || (GameObject.Find("LEVEL_MANAGER_TOOL"))))
                {
                if (printDebug)
				{
                    Debug.Log("ENTRY_PAGE found");
				}
                GameObject[] objs;

                //activate quit prefab
                objs = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in objs)
                {
                    if (("Quit Menu" == go.name) || ("Quit Menu Test" == go.name))
                    {
                        // A value of 1 tells quitMenuTest and ShowPreAd that the quit menu was
                        // opened from the entry page.
                        PlayerPrefs.SetInt("FromEnrty", 1);
                        go.SetActive(true);
                        go.GetComponent<quitMenuTest>().quitActive = true;
                    }                    
                }
                // Returning here skips the level-manager and game-scene checks below.
                return;

                }

            }

            if (GameObject.Find("LEVEL_MANAGER_PORTRAIT") || GameObject.Find("LEVEL_MANAGER_LANDSCAPE"))
            {
                // Taken only when a level manager layout and its tool are active and neither entry
                // page layout is.
                if (GameObject.Find("LEVEL_MANAGER_TOOL") && !GameObject.Find("ENTRY_PAGE_PORTRAIT") && !GameObject.Find("ENTRY_PAGE_LANDSCAPE"))
                {
                if (printDebug)
				{
                    Debug.Log("LEVEL_MANAGER/TOOL found");
				}
                GameObject[] objs;
                bool activate = false;

                bool levelsActive = false;
                bool groupsActive = false;
                bool foundActive = false;
                int countNotActiveGroups = 0;

                objs = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                foreach (GameObject go in objs)
                {
                    // FindObjectsOfTypeAll also returns inactive objects, so entry page objects
                    // are reactivated here even if they were hidden.
                    if ((activatePrefabInScene + "_LANDSCAPE" == go.name) || (activatePrefabInScene + "_PORTRAIT" == go.name) || (activatePrefabInScene + "_TOOL" == go.name))
                    {
                        go.SetActive(true);
                         activate = true;
                     }
                   
                    // With a LEVEL_MANAGER object but no Level_PAGE, levelsActive stays true and
                    // groupsActive false, so the outcome depends on levelPage.activeSelf below.
                    if (go.name == "LEVEL_MANAGER")
                    {
                        levelsActive = true;
                    }

                   // Only the first Level_PAGE decides the mode, because foundActive blocks both
                   // checks afterwards. Active means the levels view and inactive means the groups
                   // view.
                   if (go.name == "Level_PAGE" && go.activeSelf && !foundActive)
                    {
                        if (printDebug)
                        {
                            Debug.Log("---- We are in Levels Selection! -- " + go.activeSelf);
                        }
                        levelsActive = true;
                        groupsActive = false;
                        foundActive = true;

                    }

                    if (go.name == "Level_PAGE" && !go.activeSelf && !foundActive)
                    {
                        if (printDebug)
                        {
                            Debug.Log("---- We are in Group Selection! -- " + go.activeSelf);
                        }
                        levelsActive = false;
                        groupsActive = true;
                        foundActive = true;

                    }



                }

                if (levelsActive || groupsActive)
                {
                    if (printDebug)
                    {
                        Debug.Log("---- countNotActiveGroups = " + countNotActiveGroups);
                    }
                    // From the levels view, go back to the group view: reset to page 1, set the
                    // page count from groupPages and hide the entry page objects that were
                    // activated above.
                    if (levelsActive && !groupsActive && QualeNix.LevelManager.instance.levelPage.activeSelf)
                    {
                         if (printDebug)
                        {
                            Debug.Log("LEVEL_MANAGER found -> activate Levels");
                        }
                        if (GameObject.Find("LEVEL_MANAGER_PORTRAIT"))
                        {
                            GameObject.Find("LEVEL_MANAGER_PORTRAIT").SetActive(true);
                        }
                        if (GameObject.Find("LEVEL_MANAGER_LANDSCAPE"))
                        {
                            GameObject.Find("LEVEL_MANAGER_LANDSCAPE").SetActive(true);
                        }
                         


                        QualeNix.LevelManager.instance.currentPage = 1;
                        QualeNix.LevelManager.instance.countPages = QualeNix.LevelManager.instance.groupPages.Count;
                            QualeNix.LevelManager.instance.EnableGroupShowing(true);
                        // These objects were activated in the loop above, so Find can locate them
                        // here and hide them again.
                        if (GameObject.Find("ENTRY_PAGE_PORTRAIT"))
                        {
                            GameObject.Find("ENTRY_PAGE_PORTRAIT").SetActive(false);
                        }
                        if (GameObject.Find("ENTRY_PAGE_LANDSCAPE"))
                        {
                            GameObject.Find("ENTRY_PAGE_LANDSCAPE").SetActive(false);
                        }

                    }
                    else if (!levelsActive && groupsActive)
                    {
                        if (printDebug)
                        {
                            Debug.Log("t0 - LEVEL_MANAGER found -> activate ????");
                        }
                        if (printDebug)
                        { 
                            Debug.Log("t1 - LEVEL_MANAGER found -> load entryPage");
                        }
                        Application.LoadLevelAsync(sceneName);
                    }
                    else
                    {
                        if (printDebug)
                        {
                            Debug.Log("t1 - LEVEL_MANAGER found -> activate ???? entry????");
                        }
                        if (printDebug)
                        {
                            Debug.Log("t1 - LEVEL_MANAGER found -> load entryPage");
                        }
                        Application.LoadLevelAsync(sceneName);
                    }

                }
                else
                {
                    if (printDebug)
                    {
                        Debug.Log("t1 - LEVEL_MANAGER found -> load entryPage");
                    }
                    Application.LoadLevelAsync(sceneName);
                }
                return;
                }

            }

            // When no entry page or level manager layout is active, the code treats the scene as a
            // game scene and loads the level manager scene.
            if (!GameObject.Find(activatePrefabInScene + "_LANDSCAPE") && !GameObject.Find(activatePrefabInScene + "_PORTRAIT") && !GameObject.Find("LEVEL_MANAGER_PORTRAIT") && !GameObject.Find("LEVEL_MANAGER_LANDSCAPE") && sceneGameWithEntryManagerInSameScene != 1)
            {
                if (printDebug)
                {
                    Debug.Log(" WE ARE IN GAME!");
                }
                if (sceneGameWithEntryManagerInSameScene == 1)
                {
                     UnityEngine.SceneManagement.SceneManager.LoadScene(sceneNameLevelManager);
                }
                else
                {
                     UnityEngine.SceneManagement.SceneManager.LoadScene(sceneNameLevelManager);
                }
            }
            else if (GameObject.Find("LEVEL_MANAGER_PORTRAIT") || GameObject.Find("LEVEL_MANAGER_LANDSCAPE"))
            {

                // Opens the quit menu only when the level page is hidden and the scene name
                // contains "Entry_Page"; otherwise this Escape does nothing.
                if (!QualeNix.LevelManager.instance.levelPage.activeSelf)
                {
                    if (printDebug)
                    {
                        Debug.Log("if(!LevelManager.instance.levelPage.activeSelf) -> GOTO POSTAD");
                    }

                    if (Application.loadedLevelName.Contains("Entry_Page"))
                    {
                        GameObject[] objs;

                        //activate quit prefab
                        objs = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
                        foreach (GameObject go in objs)
                        {
                            if (("Quit Menu" == go.name) || ("Quit Menu Test" == go.name))
                            {
                                PlayerPrefs.SetInt("FromEnrty", 1);
                                go.SetActive(true);
                                go.GetComponent<quitMenuTest>().quitActive = true;
                            }

                        }

                    }
                    
                }

            } 
            else
            {
                // In the combined scene, record that the player left a game and reload the level
                // manager scene; ShowPreAd's Start resets this flag to 0.
                if (sceneGameWithEntryManagerInSameScene == 1)
                {
                    UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 1);
                    Application.LoadLevelAsync(sceneNameLevelManager);
                    return;
                }
                //goto group 1 as default
                if (printDebug)
                {
                    Debug.Log("Position LEVELMANAGER AND SHOW 1. PAGE!");
                }
                // Otherwise show the first group page of the level manager.
                QualeNix.LevelManager.instance.currentPage = 1;
                QualeNix.LevelManager.instance.countPages = QualeNix.LevelManager.instance.groupPages.Count;
                QualeNix.LevelManager.instance.EnableGroupShowing(true);
            }

        }


        else
        {
			if(printDebug)
			{
				 Debug.Log("t1");
			} 

			if(Application.loadedLevelName.Contains("InApp_Level_Manager"))
			{
				 if(printDebug)
				{
					Debug.Log("Scenes Level_Manager -> Entry_Page");
				}
                // isLoadingLevel prevents starting a second load while one is still in progress,
                // for example after repeated Escape releases.
                if (!Application.isLoadingLevel)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
                }
				return;

			}
			else if(Application.loadedLevelName == sceneName)
			{
				 if(printDebug)
				{
					Debug.Log("Scenes Entry_Page -> Start QuitMenu");
				}
				// GameObject.Find only sees active objects, so the quit menu is looked up among all.
				foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
				{
					if ("Quit Menu" == go.name)
					{
						go.SetActive(true);
						go.GetComponent<quitMenuTest>().quitActive = true;
					}
				}

			}

		   else if(!Application.loadedLevelName.Contains("Level_Manager") && !Application.loadedLevelName.Contains("Entry_Page") && !Application.loadedLevelName.Contains("PreAd") && !Application.loadedLevelName.Contains("PrePostAd") && !Application.loadedLevelName.Contains("PreAdPostAd"))
			{
				 if(printDebug)
				{
					Debug.Log("Scenes Game -> Start Level_Manager");
				}
                if (!Application.isLoadingLevel)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene(sceneNameLevelManager);
                }

            }
            else
            {
				 if(printDebug)
				{
					Debug.Log("All The Rest -> Start QuitMenu");
				}
				foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
				{
					if ("Quit Menu" == go.name)
					{
						go.SetActive(true);
						go.GetComponent<quitMenuTest>().quitActive = true;
					}
				}

			}
			
		}
	}
		
}


}
