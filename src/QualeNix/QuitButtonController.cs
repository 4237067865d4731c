/*
 * Turns an Escape key release into a back or quit action that lasts across scene loads. Awake
 * keeps one instance and Start keeps it alive through loads. Start also records whether the
 * combined entry and level-manager scene is loaded. In the three ad scenes a release quits the app
 * after one frame. Elsewhere, half a second later, myloadLevel checks which named objects are
 * active and then opens a quitMenuTest dialog, switches pages in the level manager, or loads the
 * entry or level-manager scene. It writes the "FromEnrty" preference, which quitMenuTest reads to
 * choose between quitting and leaving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace QualeNix
{
    public class QuitButtonController : MonoBehaviour
    {
        /// <summary>
        /// When set, each branch logs a trace line, so the path taken through myloadLevel can be
        /// followed in the console.
        /// </summary>
        public bool printDebug = false;
        /// <summary>
        /// Set by the first QuitWait run, so later Escape releases in an ad scene do not start a
        /// second quit.
        /// </summary>
        private bool dieApp = false;
        /// <summary>
        /// When false, myloadLevel always uses the object-lookup branches. When true, it uses them
        /// only if both tool objects are active or the combined scene is loaded; otherwise the
        /// scene-name region at the end decides.
        /// </summary>
        public bool isScenesGame = false;
     
        /// <summary>
        /// Loaded to reach the entry page. The scene-name branch also compares the loaded scene
        /// name against it to decide whether to open the quit menu.
        /// </summary>
        public string sceneName = "InApp_Entry_Page";
        /// <summary>
        /// Loaded when Escape is released in a game scene.
        /// </summary>
        public string sceneNameLevelManager = "InApp_Level_Manager";
        /// <summary>
        /// Prefix of the objects re-enabled when leaving the level manager; the code matches this
        /// value plus _LANDSCAPE, _PORTRAIT or _TOOL.
        /// </summary>
        public string activatePrefabInScene = "ENTRY_PAGE";
        public int nextLevel = 0;
        /// <summary>
        /// Set to 1 only when Start runs with isScenesGame set in the scene named exactly
        /// "Entry_Page and Level_Manager"; otherwise 0, and tests compare it with 1.
        /// </summary>
        private int sceneGameWithEntryManagerInSameScene = 0;

        public int setToFront = -20000000;
        /// <summary>
        /// Cleared every frame, so it is true only in the frame Escape is released.
        /// </summary>
        private bool escapeClicked = false;

        /// <summary>
        /// A copy kept by DontDestroyOnLoad does not run Awake again. When a loaded scene brings
        /// its own copy, that new copy sees two instances and destroys its own object.
        /// </summary>
        void Awake()
        {
            if (FindObjectsOfType(GetType()).Length >= 2)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Keeps the object through scene loads, then resets "FromEnrty" to 0. quitMenuTest reads 0
        /// as a state in which its quit dialog may be drawn.
        /// </summary>
        void Start()
        {
			DontDestroyOnLoad(gameObject);

            if (isScenesGame)
            {
                // Only this exact scene name sets the flag that keeps myloadLevel on its
                // object-lookup path when the tool objects are missing.
                if (Application.loadedLevelName == "Entry_Page and Level_Manager")
                {
                    sceneGameWithEntryManagerInSameScene = 1;
                }
                else
                {
                    sceneGameWithEntryManagerInSameScene = 0;
                }
            }
            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 0);
        }

        void Update()
        {
            //  if in Entry_Page, destroy Quit_Button
            if (Application.loadedLevelName.Contains("InApp_Entry_Page"))
            {
                // In any scene whose name contains InApp_Entry_Page, the controller removes itself
                // and leaves Escape to the quit menu. Destroy is deferred, so the rest of this
                // frame still runs.
                Destroy(gameObject);
            }

            escapeClicked = false;

            // Acting on release means a held key triggers once. The key-down frame leaves
            // escapeClicked false and falls through, and all other frames return below.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Key is down
            }
            else if (Input.GetKeyUp(KeyCode.Escape))
            {
                escapeClicked = true;
            }
            else
            {
                return;
            }

            if(escapeClicked == true)
            {
                if (printDebug) Debug.Log("Update() escape");				

				// In the three ad scenes Escape quits rather than navigates.
				if(Application.loadedLevelName=="PrePostAd" || Application.loadedLevelName=="PreAd" ||Application.loadedLevelName=="PreAdPostAd") {
					StartCoroutine (QuitWait ());			
				}
				else {
                    if (printDebug) Debug.Log("Update() myloadLevel");
                    // myloadLevel runs half a second after the release. Each release inside that
                    // window starts its own WaitMe.
                    StartCoroutine (WaitMe ());
				}

            }
        }

		IEnumerator WaitMe() {
			yield return new WaitForSeconds(0.5f);
			myloadLevel();
		}

        private void OnApplicationPause(bool isPaused)
        {
            if (printDebug) Debug.Log("OnApplicationPause");
        }

        /// <summary>
        /// The loop yields exactly one frame before quitting. dieApp stays set, so any later call
        /// does nothing.
        /// </summary>
        private IEnumerator QuitWait()
        {
            if (printDebug) Debug.Log("QuitWait()");
            if (!this.dieApp)
            {
                this.dieApp = true;
                int i = 0;
                while (i < 1)
                {
                    yield return null;
                    i++;
                }
                Application.Quit();
            }

        }

        void OnApplicationQuit()
        {
            if (printDebug) Debug.Log("OnApplicationQuit()");

        }

        /// <summary>
        /// Chooses what a release does by probing named objects with GameObject.Find, which sees
        /// only active objects. The lookup branch separates five cases: the entry page, the level
        /// manager in level or group selection, a game scene, a level manager with an entry page,
        /// and the rest.
        /// </summary>
        void myloadLevel()
        {
            // Example: with isScenesGame true, only ENTRY_PAGE_TOOL active and the flag at 0, the
            // test fails and the scene-name region runs. With isScenesGame false it always passes.
            if (isScenesGame == false || (isScenesGame == true && GameObject.Find("ENTRY_PAGE_TOOL") && GameObject.Find("LEVEL_MANAGER_TOOL")) || sceneGameWithEntryManagerInSameScene == 1)
            {
                if (printDebug) Debug.Log("t0");
                // if in Entry_Page
                if ((GameObject.Find("ENTRY_PAGE_PORTRAIT") || GameObject.Find("ENTRY_PAGE_LANDSCAPE")) && GameObject.Find("ENTRY_PAGE_TOOL") && (!GameObject.Find("LEVEL_MANAGER_TOOL") || (GameObject.Find("LEVEL_MANAGER_TOOL"))))
                {

                    if (printDebug) Debug.Log("ENTRY_PAGE found");

                    // Every object named Quit Menu or Quit Menu Test, active or not, is enabled
                    // and flagged so that its OnGUI draws the dialog. The value 1 in FromEnrty
                    // marks the dialog as opened from the entry page.
                    GameObject[] allObj = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
                    foreach (GameObject go in allObj)
                    {
                        if ("Quit Menu" == go.name || "Quit Menu Test" == go.name)
                        {
                            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 1);
                            go.SetActive(true);
                            go.GetComponent<quitMenuTest>().quitActive = true;
                        }
                    }
                }

                // if in Level_Manager
                else if ((GameObject.Find("LEVEL_MANAGER_PORTRAIT") || GameObject.Find("LEVEL_MANAGER_LANDSCAPE")) && GameObject.Find("LEVEL_MANAGER_TOOL") && !GameObject.Find("ENTRY_PAGE_PORTRAIT") && !GameObject.Find("ENTRY_PAGE_LANDSCAPE"))
                {

                    // Level manager with no entry page. The loop below re-enables the entry-page
                    // objects and records which selection page is showing.
                    if (printDebug) Debug.Log("LEVEL_MANAGER/TOOL found");

                    bool activatedEntryPageBool = false;
                    bool levelManagerFound = false;
                    bool levelsActive = false;
                    bool groupsActive = false;

                    bool foundActive = false;

                    int countNotActiveGroups = 0;

                    GameObject[] allObj = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
                    // One pass over all objects. Only the first object named Level_PAGE decides:
                    // active means level selection and inactive means group selection. foundActive
                    // keeps later objects with that name from overriding the result.
                    foreach (GameObject go in allObj)
                    {

                        // Matching objects are enabled whatever their current state;
                        // activatedEntryPageBool records that at least one matched.
                        if (activatePrefabInScene + "_LANDSCAPE" == go.name || activatePrefabInScene + "_PORTRAIT" == go.name || activatePrefabInScene + "_TOOL" == go.name)
                        {
                            go.SetActive(true);
                            activatedEntryPageBool = true;
                        }

                        // if in Level_Manager
                        else if (go.name == "LEVEL_MANAGER")
                        {
                            levelManagerFound = true;
                        }

                        // We are in Level_Pages
                        else if (go.name == "Level_PAGE" && go.activeSelf == true && !foundActive)
                        {
                            if (printDebug) Debug.Log("---- We are in Levels Selection! -- " + go.activeSelf);
                            levelsActive = true;
                            groupsActive = false;
                            foundActive = true;
                        }

                        // We are in Group_Pages
                        else if (go.name == "Level_PAGE" && go.activeSelf == false && !foundActive)
                        {
                            if (printDebug) Debug.Log("---- We are in Group Selection! -- " + go.activeSelf);
                            levelsActive = false;
                            groupsActive = true;
                            foundActive = true;
                        }
                    }

                    // Neither flag set means no Level_PAGE object exists, and the entry scene is
                    // loaded instead.
                    if (levelsActive || groupsActive)
                    {
                        if (printDebug) Debug.Log("---- countNotActiveGroups = " + countNotActiveGroups);
                        // Level selection is showing, so Escape returns to the group pages at page
                        // 1, with countPages taken from groupPages. The entry-page objects enabled
                        // by the loop are hidden again.
                        if (levelsActive && !groupsActive && LevelManager.instance.levelPage.activeSelf)
                        {
                            if (printDebug) Debug.Log("LEVEL_MANAGER found -> activate Levels");

                            if (GameObject.Find("LEVEL_MANAGER_PORTRAIT"))
                            {
                                GameObject.Find("LEVEL_MANAGER_PORTRAIT").SetActive(true);
                            }
                            if (GameObject.Find("LEVEL_MANAGER_LANDSCAPE"))
                            {
                                GameObject.Find("LEVEL_MANAGER_LANDSCAPE").SetActive(true);
                            }

                            LevelManager.instance.currentPage = 1;
                            LevelManager.instance.countPages = LevelManager.instance.groupPages.Count;
                            LevelManager.instance.EnableGroupShowing(true);

                            if (GameObject.Find("ENTRY_PAGE_PORTRAIT"))
                            {
                                GameObject.Find("ENTRY_PAGE_PORTRAIT").SetActive(false);
                            }
                            if (GameObject.Find("ENTRY_PAGE_LANDSCAPE"))
                            {
                                GameObject.Find("ENTRY_PAGE_LANDSCAPE").SetActive(false);
                            }

                        }
                        // if in Group Selections -> Load starting-Page
                        else if (!levelsActive && groupsActive)
                        {
                            if (printDebug) Debug.Log("t0 - LEVEL_MANAGER found -> activate ????");
                            if (printDebug) Debug.Log("t1 - LEVEL_MANAGER found -> load entryPage");
                            // Group selection is showing, so Escape leaves the level manager for
                            // the entry scene, loaded asynchronously.
                            Application.LoadLevelAsync(sceneName);

                        }
                        else
                        {
                            if (printDebug) Debug.Log("t1 - LEVEL_MANAGER found -> activate ???? entry????");
                            if (printDebug) Debug.Log("t1 - LEVEL_MANAGER found -> load entryPage");
                            // Reached when the first Level_PAGE was active but
                            // LevelManager.instance.levelPage is not; this case also loads the
                            // entry scene.
                            Application.LoadLevelAsync(sceneName);

                        }
                    }
                    else
                    {
                        if (printDebug) Debug.Log("t1 - LEVEL_MANAGER found -> load entryPage");
                        Application.LoadLevelAsync(sceneName);
                    }

                }
                else if (!GameObject.Find(activatePrefabInScene + "_LANDSCAPE") && !GameObject.Find(activatePrefabInScene + "_PORTRAIT") && !GameObject.Find("LEVEL_MANAGER_PORTRAIT") && !GameObject.Find("LEVEL_MANAGER_LANDSCAPE") && sceneGameWithEntryManagerInSameScene != 1)
                {
                    // Game scene: none of the page objects checked is active and the combined
                    // scene is not loaded, so the level-manager scene replaces the current one.
                    if (printDebug) Debug.Log(" WE ARE IN GAME!");
                    if (sceneGameWithEntryManagerInSameScene == 1)
                    {
                        SceneManager.LoadScene(sceneNameLevelManager);
                    }
                    else
                    {
                        SceneManager.LoadScene(sceneNameLevelManager);
                    }
                }
                else if (GameObject.Find("LEVEL_MANAGER_PORTRAIT") || GameObject.Find("LEVEL_MANAGER_LANDSCAPE"))
                {
                    // Reached when a level-manager page is active but the branches above did not
                    // match. The quit menu opens only when the level page is hidden and the scene
                    // name contains Entry_Page; otherwise nothing happens.
                    if (!LevelManager.instance.levelPage.activeSelf)
                    {
                        if (printDebug) Debug.Log("if(!LevelManager.instance.levelPage.activeSelf) -> GOTO POSTAD");
                        if (Application.loadedLevelName.Contains("Entry_Page"))
                        {

                            GameObject[] allObj = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
                            foreach (GameObject go in allObj)
                            {
                                if ("Quit Menu" == go.name || "Quit Menu Test" == go.name)
                                {
                                    UnityEngine.PlayerPrefs.SetInt("FromEnrty", 1);
                                    go.SetActive(true);
                                    go.GetComponent<quitMenuTest>().quitActive = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Remaining case. In the combined scene it stores HomeButtonPressedInGame and
                    // reloads the level-manager scene. Otherwise it resets the level manager to
                    // its first group page in place.
                    if (sceneGameWithEntryManagerInSameScene == 1)
                    {
                        UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 1);
                        Application.LoadLevelAsync(sceneNameLevelManager);
                        return;
                    }
                    if (printDebug) Debug.Log("Position LEVELMANAGER AND SHOW 1. PAGE!");

                    LevelManager.instance.currentPage = 1;
                    LevelManager.instance.countPages = LevelManager.instance.groupPages.Count;
                    LevelManager.instance.EnableGroupShowing(true);

                }
            }

            #region Alle Scenen - Quit-Button funkt ueberall

            else
            {

                // Scene-name navigation. From the level manager, Escape loads the entry scene, and
                // in the entry scene it opens the quit menu. From a game scene it loads the level
                // manager; any other scene opens the quit menu.
                if (printDebug) Debug.Log("t1");

                if (Application.loadedLevelName.Contains("InApp_Level_Manager"))
                {
                    if (printDebug) Debug.Log("Scenes Level_Manager -> Entry_Page");
                    // Skips the load while another level load is still in progress, so repeated
                    // releases do not stack loads.
                    if (Application.isLoadingLevel == false)
                    {
                        SceneManager.LoadScene(sceneName);
                    }
                }
                else if (Application.loadedLevelName == sceneName)
                {
                    if (printDebug) Debug.Log("Scenes Entry_Page -> Start QuitMenu");
                    // GameObject.Find only sees active objects, so the quit menu is looked up
                    // among all objects.
                    foreach (GameObject go in (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject)))
                    {
                        if ("Quit Menu" == go.name)
                        {
                            go.SetActive(true);
                            go.GetComponent<quitMenuTest>().quitActive = true;
                        }
                    }
                }
                else if (!Application.loadedLevelName.Contains("Level_Manager") && !Application.loadedLevelName.Contains("Entry_Page") && !Application.loadedLevelName.Contains("PreAd") && !Application.loadedLevelName.Contains("PrePostAd") && !Application.loadedLevelName.Contains("PreAdPostAd"))
                {
                    // Any scene whose name contains none of the listed markers counts as a game
                    // scene.
                    if (printDebug) Debug.Log("Scenes Game -> Start Level_Manager");
                    if (Application.isLoadingLevel == false)
                    {

                        SceneManager.LoadScene(sceneNameLevelManager);

                    }
                }
                else
                {
                    // Reached by names that contain Entry_Page but differ from sceneName, by names
                    // that contain PreAd, and by names that contain Level_Manager without
                    // InApp_Level_Manager.
                    if (printDebug) Debug.Log("All The Rest -> Start QuitMenu");
                    foreach (GameObject go in (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject)))
                    {
                        if ("Quit Menu" == go.name)
                        {
                            go.SetActive(true);
                            go.GetComponent<quitMenuTest>().quitActive = true;
                        }
                    }
                }
            }

            #endregion
        }
    }
}
