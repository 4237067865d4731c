using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

namespace QualeNix
{
    /// <summary>
    /// A world-space button that reacts when a tap or click lands inside its transform's scaled
    /// rect. The isNext, isReload and isMenu flags are not exclusive, so more than one branch can
    /// run on a single release.
    /// </summary>
    public class NavigationButtons : MonoBehaviour
    {
        public bool isReload;
        public bool isNext = true;
        public bool isMenu;
        public string gameFinishScene = "gameFinishScene";
        public string gameSingleSceneName = "GAME";

        public int countOfNumberScenes;
        //Hier kommt  die Anzahl der Szenen rein... Das Spiel haschkt zu den verschiedenen Szenen anhand dieser Zahl!
        public bool reloadSceneComplete = true;
        //Dieser Wert ist wichtig, um zu entscheiden ob
        //das ganze Level von Anfang an, oder nur ab der Mitte
        //des Levels (Kill all Enemies on the Bottom) neu gestartet wird!
        public string gameNameToAdd = "TapBox_";
        //Der Spielname wird im Level-Manager dann gefunden!
        //Die Spielenamen unbedingt mit einem Unterstrich schließen...

        public string[] gameSceneName;
        List<string> gameSceneNameList;
        public int[] gameScenesIndexes;
        List<int> gameSceneIndexesList;

        int checkValue;
        private Vector3 currTouchPos;

        void Start()
        {
            gameSceneNameList = new List<string>();
            gameSceneIndexesList = new List<int>();
            // Replaces any inspector values with names "1".."countOfNumberScenes" and indexes
            // 0..n-1. For example, 3 gives names {"1","2","3"} and indexes {0,1,2}. With 0 both
            // arrays are empty, and QualatraVideoAdFinished then loads gameSingleSceneName.
            for (int j = 1; j <= countOfNumberScenes; j++)
            {
                gameSceneNameList.Add(Convert.ToString(j));
                gameSceneIndexesList.Add(j - 1);

            }

            gameSceneName = gameSceneNameList.ToArray();

            gameScenesIndexes = gameSceneIndexesList.ToArray();
        }

        void Update()
        {
            // initial is true only on the press frame (touch Began or mouse down). Touch Ended and
            // mouse up count as release and run the button action.
            bool initial = false;

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
                {
                    currTouchPos = LevelCompleted.instance.cam.ScreenToWorldPoint(Input.GetTouch(0).position);
                }
                else if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                {
                    currTouchPos = LevelCompleted.instance.cam.ScreenToWorldPoint(Input.GetTouch(0).position);
                    initial = true;
                }
                else
                {
                    // Moved, Stationary and Canceled touches do nothing. While any touch is
                    // present, mouse input is ignored.
                    return;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                currTouchPos = LevelCompleted.instance.cam.ScreenToWorldPoint(Input.mousePosition);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                currTouchPos = LevelCompleted.instance.cam.ScreenToWorldPoint(Input.mousePosition);
                initial = true;
            }
            else
            {
                return;
            }

            // The hit area is centred on the position and is as large as lossyScale, and z is
            // ignored. For example, position (2,1) with scale (1,0.5) covers x 1.5..2.5 and y
            // 0.75..1.25.
            var buttonRect = new Rect(transform.position.x - transform.lossyScale.x / 2f, transform.position.y - transform.lossyScale.y / 2f, transform.lossyScale.x, transform.lossyScale.y);
            if (buttonRect.Contains(new Vector3(currTouchPos.x, currTouchPos.y, 0)))
            {
                if (initial)
                {
                    transform.SendMessage("ButtonActionStart", currTouchPos, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    if (isNext)
                    {

                        DisableAds();
                        // checkValue keeps the value read here even after 1 or 5 is reset to 0.
                        // LoadLevel compares it with 99, and QualatraVideoAdFinished checks
                        // whether it is above 5.
                        checkValue = PlayerPrefs.GetInt("LastLevelPlayed");

                        if (checkValue == 1)
                        {
                            PlayerPrefs.SetInt("LastLevelPlayed", 0);
                        }
                        else if (checkValue == 5)
                        {
                            PlayerPrefs.SetInt("LastLevelPlayed", 0);
                        }

                        // A full reload would come before the scene chosen below.
                        if (!reloadSceneComplete)
                        {
                            LoadLevel();
                        }

                        // With an ad object present, it receives this gameObject and no scene is
                        // chosen here. Without one, the scene is chosen immediately.
                        if (GameObject.Find("QualatraVideoAds"))
                        {
                            GameObject.Find("QualatraVideoAds").SendMessage("QualatraShowVideoAd", this.gameObject);
                            //Launch the Interstitial!
                        }
                        else
                        {
                            QualatraVideoAdFinished(true);
                            //Say that interstital has been showed (=JUST IF NO INTERSTITAL IS USED)
                        }

                    }
                    if (isReload)
                    {
                        DisableAds();
                        checkValue = PlayerPrefs.GetInt("LastLevelPlayed");

                        // Completing a level already advances the current level (see
                        // ExampleScript), so replay steps back one.
                        if (checkValue == 0)
                        {
                            LevelManager.SetCurrentLevelInCurrentGroup((LevelManager.GetCurrentLevelInCurrentGroup() - 1));
                            PlayerPrefs.SetInt("LastLevelPlayed", 0);
                            LoadLevel();

                        }
                        else if (checkValue == 1)
                        {

                            // The level count must be read from group - 1 before SetCurrentGroup
                            // changes the group.
                            LevelManager.SetCurrentLevelInCurrentGroup(LevelManager.GetLevelsCountInGroup(LevelManager.GetCurrentGroup() - 1));
                            LevelManager.SetCurrentGroup((LevelManager.GetCurrentGroup() - 1));

                            LoadLevel();

                        }
                        else if (checkValue == 5)
                        {
                            LoadLevel();
                        }
                        else
                        {

                            // Outside the 0, 1 and 5 cases, replay steps back a group only from
                            // level 1, and only when the next group is not marked coming soon.
                            if (!LevelManager.IsGroupCoomingSoon(LevelManager.GetCurrentGroup() + 1) && LevelManager.GetCurrentLevelInCurrentGroup() == 1)
                            {
                                LevelManager.SetCurrentLevelInCurrentGroup(LevelManager.GetLevelsCountInGroup(LevelManager.GetCurrentGroup() - 1));
                                LevelManager.SetCurrentGroup((LevelManager.GetCurrentGroup() - 1));
                            }
                            LoadLevel();
                        }
                    }
                    if (isMenu)
                    {

                        DisableAds();
                        UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 1);
                        LevelManager.SetReturnedFromGame(true);
                    }
                    // Every release inside the rect schedules the popup teardown after 0.3 s,
                    // whichever flag is set.
                    StartCoroutine(DestroyMyLevelCompleted(0.3f));
                }
            }
        }

        /// <summary>
        /// If only the level body is reloaded, the "Level Editor" object is told to change level
        /// and no scene is loaded. With an eventListener set, nothing is loaded here.
        /// </summary>
        private void LoadLevel()
        {


            if (reloadSceneComplete == false)
            {
                //We just need to reload the level bottom!
                if (null == LevelCompleted.eventListener)
                {
                    if (GameObject.Find("Level Editor"))
                    {
                        GameObject.Find("Level Editor").SendMessage("QualatraChangeLevel");
                    }
                }


            }
            else
            {
                if (checkValue == 99)
                {
                    SceneManager.LoadScene(gameFinishScene);
                }
                else if (null == LevelCompleted.eventListener)
                {
                    // If we don't have any level Manager in our game scene, we just reload our current scene
                    SceneManager.LoadScene(Application.loadedLevel);
                }
            }

        }


        /// <summary>
        /// RequireReceiver makes Unity log an error if the listener has no method by that name. The
        /// menu skips the callback because it leaves the scene instead.
        /// </summary>
        private IEnumerator DestroyMyLevelCompleted(float waitingSeconds)
        {
            yield return new WaitForSeconds(waitingSeconds);

            if (null == LevelCompleted.eventListener)
            {
                if (null != LevelCompleted.instance)
                {
                    Destroy(LevelCompleted.instance.gameObject);
                }
            }
            else
            {
                if (!isMenu)
                {
                    LevelCompleted.eventListener.SendMessage(LevelCompleted.loadLevelCallbackName, SendMessageOptions.RequireReceiver);
                }
            }
            // Go to the LevelManager
            if (gameSceneName == null && isMenu)
            {
                UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 1);
                SceneManager.LoadScene(gameNameToAdd + "InApp_Entry_Page");
                //Beim neu gestartet des Menüs..!
            }
            else if (isMenu)
            {
                // For example, with gameNameToAdd "TapBox_" this loads
                // "TapBox_InApp_Level_Manager".
                SceneManager.LoadScene(gameNameToAdd + "InApp_Level_Manager");
            }
        }

        /// <summary>
        /// Chooses the scene after the ad. Values above 5 go to the finish scene; otherwise, with
        /// no eventListener, the choice depends on how many scene names exist.
        /// </summary>
        public void QualatraVideoAdFinished(bool videoPlayStatus)
        {
            if (checkValue > 5)
            {
                SceneManager.LoadScene(gameFinishScene);
                //EndingCreditsRolling
            }
            else if (null == LevelCompleted.eventListener)
            {
                if (gameSceneName.Length == 1)
                {
                    SceneManager.LoadScene(gameSceneName[0]);
                }
                else if (gameSceneName.Length == 0)
                {
                    SceneManager.LoadScene(gameSingleSceneName);
                }
                else
                {

                    //HEIR bekomme ich die konservativen Nummer... das ist für das Laden der Levels wichtig...
                    int sumAlllevelssofar = 0;
                    // This is the global level number: full counts of earlier groups plus the
                    // level within the current group. For example, groups of 10 and 10 with group
                    // 3, level 4 give 24, so index 24 loads scene "25". The sum must be below
                    // countOfNumberScenes, or the array index throws.
                    for (int j = 1; j <= LevelManager.GetCurrentGroup(); j++)
                    {
                        if (j == LevelManager.GetCurrentGroup())
                        {
                            sumAlllevelssofar = sumAlllevelssofar + LevelManager.GetCurrentLevelInCurrentGroup();
                        }
                        else
                        {
                            sumAlllevelssofar = sumAlllevelssofar + LevelManager.GetLevelsCountInGroup(j);
                        }
                    }
                    SceneManager.LoadScene(gameSceneName[gameScenesIndexes[sumAlllevelssofar]]);
                }
            }
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so inactive ad objects are skipped. The
        /// appSpot component is switched off while its object stays active.
        /// </summary>
        private void DisableAds()
        {
            if (GameObject.Find("App Spot Android"))
            {
                GameObject.Find("App Spot Android").SetActive(true);
                GameObject.Find("App Spot Android").GetComponent<appSpot>().enabled = false;
            }
            if (GameObject.Find("App Spot IOS Free"))
            {
                GameObject.Find("App Spot IOS Free").SetActive(true);
                GameObject.Find("App Spot IOS Free").GetComponent<appSpot>().enabled = false;

            }
            if (GameObject.Find("App Spot IOS Premium"))
            {
                GameObject.Find("App Spot IOS Premium").SetActive(true);
                GameObject.Find("App Spot IOS Premium").GetComponent<appSpot>().enabled = false;

            }


            if (GameObject.Find("App Spot Windows Phone"))
            {
                GameObject.Find("App Spot Windows Phone").SetActive(true);
                GameObject.Find("App Spot Windows Phone").GetComponent<appSpot>().enabled = false;
            }


        }


    }
}
