/*
 * Draws a quit dialog and a resume dialog with IMGUI, each sized and placed from a background
 * texture and one of nine anchor flags. quitActive is set by an Escape release or by
 * QuitButtonController; a pause while no quit dialog is open sets resumeActive. While a dialog
 * shows it can freeze Time.timeScale, and each button restores the saved value; an optional large
 * collider in front of the camera blocks raycasts. The "FromEnrty" preference chooses the outcome:
 * 2, or 1 in scene 0, quits, and 99 marks a closed dialog.
 */
using UnityEngine;
using System.Collections;

namespace QualeNix
{
    public class quitMenuTest : MonoBehaviour
    {

        public bool printDebug = false;
        public Texture2D imageBackground;
        /// <summary>
        /// Set by an Escape release here or by QuitButtonController. While it is true, OnGUI draws
        /// the quit dialog if the FromEnrty check allows it.
        /// </summary>
        public bool quitActive = false;
        public Texture2D imageBackgroundResume;
        /// <summary>
        /// Set on a pause. While it is true, OnGUI draws the resume dialog and Escape does not open
        /// the quit dialog.
        /// </summary>
        private bool resumeActive = false;

        /// <summary>
        /// Scene index loaded on an Escape release in scene 0 once FromEnrty is 99.
        /// </summary>
        public int nextLevel = 1;
        private float guiRatio = 0f;
        /// <summary>
        /// Half the screen size, the centre point used by the Middle anchors.
        /// </summary>
        private float placingx = 0.0f;
        private float placingy = 0.0f;
        private float sWidth = 0.0f;
        private float sHeigth = 0.0f;
        /// <summary>
        /// createImage tests the anchor flags in declaration order, so when several are set the
        /// last one wins; RightBottom is last.
        /// </summary>
        public bool LeftTop = false;
        public bool MiddleTop = false;
        public bool RightTop = false;
        public bool LeftMiddle = false;
        public bool Middle = false;
        public bool RightMiddle = false;
        public bool LeftBottom = false;
        public bool MiddleBottom = false;
        public bool RightBottom = false;
        /// <summary>
        /// Margins in texture pixels, scaled by myProportion; marginOverall is added to each side's
        /// own margin.
        /// </summary>
        public int marginOverall = 0;
        public int marginLeft = 0;
        public int marginRight = 0;
        public int marginTop = 0;
        public int marginBottom = 0;
        /// <summary>
        /// Start picks one of these by whether the screen is wider than tall. It scales the dialog
        /// and its button offsets.
        /// </summary>
        public float imageSizeLandscape = 1.0f;
        public float imageSizePortrait = 1.0f;
        private float imageSize = 1.0f;
        /// <summary>
        /// The smaller of the two screen-to-texture ratios, so the scaled texture fits on both
        /// axes.
        /// </summary>
        private float myProportion = 1.0f;
        /// <summary>
        /// Top-left corner of the dialog in GUI pixels, set by createImage.
        /// </summary>
        private float adX = 0.0f;
        private float adY = 0.0f;
        /// <summary>
        /// Half the texture size times imageSize, before scaling by myProportion.
        /// </summary>
        private float imageSizeY = 0;
        private float imageSizeX = 0;

        /// <summary>
        /// Scene index loaded by the quit button in any scene after index 0.
        /// </summary>
        public int gotoQuitLevel;
        private Camera m_Camera;
        private bool amActive;
        private GameObject myContainer;
        /// <summary>
        /// The last positive Time.timeScale seen while a dialog showed, and the value each button
        /// restores. At 0 nothing has been saved and nothing is restored.
        /// </summary>
        private float savedTimeScale = 0f;
        /// <summary>
        /// When set, opening either dialog creates a raycast blocker raybanDistance units beyond
        /// the camera's near plane.
        /// </summary>
        public bool rayban = false;
        public float raybanDistance = 5f;
        public bool timeFreeze = true;
        /// <summary>
        /// Arms timeFreeze while a dialog is open; every button clears it.
        /// </summary>
        private bool setTimeFreeze = false;
        public int setToFront = -2000000;

        private bool dieApp = false;
        /// <summary>
        /// Local copy of the FromEnrty preference. Start, a pause and each Escape release refresh
        /// it; it holds 99 until Start first reads it.
        /// </summary>
        private int fromEntryValue = 99;
        // Use this for initialization
        void Start()
        {

            // The shared flag and the screen size are read once here. A later rotation or resize
            // does not move the dialog.
            fromEntryValue = UnityEngine.PlayerPrefs.GetInt("FromEnrty");
            sWidth = Screen.width;
            sHeigth = Screen.height;
            placingx = sWidth / 2f;
            placingy = sHeigth / 2f;

            if (sWidth > sHeigth)
            {
                imageSize = imageSizeLandscape;
            }
            else
            {
                imageSize = imageSizePortrait;
            }

            // Example: a 1920x1080 screen and a 512x256 texture give ratioY 4.22 and ratioX 3.75.
            // The smaller value, 3.75, becomes myProportion.
            float ratioY = (float)Screen.height / imageBackground.height;
            float ratioX = (float)Screen.width / imageBackground.width;

            // The dialog is drawn at half the texture size. With imageSize 1 and the figures above
            // it is 256*3.75=960 by 128*3.75=480 pixels.
            imageSizeY = (imageBackground.height / 2f) * imageSize;
            imageSizeX = (imageBackground.width / 2f) * imageSize;

            if (ratioY < ratioX)
            {
                myProportion = ratioY;
            }
            else
            {
                myProportion = ratioX;
            }

            createImage();
        }

        /// <summary>
        /// Sets adX and adY from the anchor flags. Each flag is tested on its own, so a later set
        /// flag overwrites an earlier one; with no flag set both stay 0, the top-left corner.
        /// </summary>
        private void createImage()
        {

            if (LeftTop)
            {
                adX = (marginOverall + marginLeft) * myProportion;
                adY = (marginOverall + marginTop) * myProportion;
            }

            if (MiddleTop)
            {
                // Middle anchors subtract half the drawn size from the centre. On a 1920-wide
                // screen: 960-128*3.75 gives adX 480, so the dialog spans 480 to 1440.
                adX = placingx - imageSizeX / 2f * myProportion;
                adY = (marginOverall + marginTop) * myProportion;
            }

            if (RightTop)
            {
                // Right anchors subtract the drawn width plus the scaled margins from the screen
                // width. Example: 1920-(256+0+0)*3.75 gives adX 960.
                adX = sWidth - (imageSizeX + marginOverall + marginRight) * myProportion;
                adY = (marginOverall + marginTop) * myProportion;
            }

            if (LeftMiddle)
            {
                adX = (marginOverall + marginLeft) * myProportion;
                adY = placingy - imageSizeY / 2f * myProportion;
            }

            if (Middle)
            {
                adX = placingx - imageSizeX / 2f * myProportion;
                adY = placingy - imageSizeY / 2f * myProportion;
            }

            if (RightMiddle)
            {
                adX = sWidth - (imageSizeX + marginOverall + marginRight) * myProportion;
                adY = placingy - imageSizeY / 2f * myProportion;
            }

            if (LeftBottom)
            {
                adX = (marginOverall + marginLeft) * myProportion;
                // Bottom anchors do the same on the vertical axis, using sHeigth, imageSizeY and
                // marginBottom.
                adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);
            }

            if (MiddleBottom)
            {
                adX = placingx - imageSizeX / 2f * myProportion;
                adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);
            }

            if (RightBottom)
            {
                adX = sWidth - (imageSizeX + marginOverall + marginRight) * myProportion;
                adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion);
            }

        }

        /// <summary>
        /// Runs when the app is paused or resumed. On a pause, unless the quit dialog is already
        /// open, it switches to the resume dialog.
        /// </summary>
        public void OnApplicationPause(bool isPaused)
        {
            // The flag is read again here because it may have changed since Start. On resume
            // isPaused is false and nothing changes, so the resume dialog stays open until its
            // button is pressed.
            if (quitActive == false && isPaused)
            {
                fromEntryValue = UnityEngine.PlayerPrefs.GetInt("FromEnrty");
                resumeActive = true;
                if (rayban == true)
                {
                    RayBanObject();
                }

                if (timeFreeze == true)
                {
                    setTimeFreeze = true;
                }

            }
        }

        /// <summary>
        /// Quits after one yielded frame; dieApp makes any second call do nothing.
        /// </summary>
        private IEnumerator QuitWait()
        {
            if (printDebug) Debug.Log("IEnumerator QuitWait()");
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



        /// <summary>
        /// Stores 99 and saves the preferences to disk before ending the process, so the stored
        /// value is 99 at the next launch.
        /// </summary>
        void OnApplicationQuit()
        {
            if (printDebug) Debug.Log("void OnApplicationQuit()");

            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 99);
            fromEntryValue = UnityEngine.PlayerPrefs.GetInt("FromEnrty");
            UnityEngine.PlayerPrefs.Save();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        // Background Object
        private void RayBanObject()
        {
            // Created only when no object of this name is active, so repeated pauses or releases
            // reuse the one already open. Camera.main needs a camera tagged MainCamera.
            if (!(GameObject.Find("RayBan Object (Quit Menu)")))
            {
                m_Camera = Camera.main;

                // Makes Update turn the blocker to face the camera every frame.
                amActive = true;
                myContainer = new GameObject();
                myContainer.name = "RayBan Object (Quit Menu)";
                // A huge, thin box ahead of the camera acts as a blocker that catches raycasts
                // behind the dialog.
                myContainer.transform.localScale = new Vector3(1000f, 1000f, 0.1f);
                myContainer.transform.position = transform.position;
                myContainer.AddComponent<BoxCollider>();
                // Final position is the camera position plus forward times (near plane +
                // raybanDistance). With a 0.3 near plane and distance 5, the box sits 5.3 units
                // ahead.
                myContainer.transform.position = m_Camera.transform.position;
                myContainer.transform.position = myContainer.transform.position +
                    m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
            }

        }

        /// <summary>
        /// Unity calls OnGUI once per GUI event, so the button checks and the time-scale saving
        /// below run several times a frame.
        /// </summary>
        void OnGUI()
        {
            if (quitActive == true)
            {
                // Drawn after a quit or cancel (99), on a reset or unstored flag (0), or in any scene
                // other than index 0.
                if (fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0)
                {

                    // A very negative GUI.depth draws this script's GUI in front of other OnGUI
                    // scripts. After the background, an alpha of 0 makes the buttons invisible, so
                    // the texture's artwork serves as the visible buttons.
                    GUI.depth = setToFront;
                    GUI.DrawTexture(new Rect(adX, adY, imageSizeX * myProportion, imageSizeY * myProportion), imageBackground);
                    GUI.color = new Color(1, 1, 1, 0f);

                    // Button rectangles are offsets in texture pixels scaled by myProportion and
                    // imageSize. With 3.75 and 1, the quit button starts 30 px right of the dialog
                    // corner and 255 px below it.
                    if (GUI.Button(new Rect(adX + (8f * myProportion) * imageSize, adY + (68f * myProportion) * imageSize, (80f * myProportion) * imageSize, (56f * myProportion) * imageSize), "quit"))
                    {

                        if (savedTimeScale > 0)
                        {
                            Time.timeScale = savedTimeScale;
                        }

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban == true)
                        {
                            Destroy(myContainer);
                        }
                        quitActive = false;
                        // In scene 0 the quit button stores 2 and quits, whether or not FromEnrty
                        // was 1. In later scenes it loads gotoQuitLevel instead.
                        if (Application.loadedLevel == 0 && fromEntryValue == 1)
                        {
                            if (printDebug) Debug.Log("FromEntryValue = " + fromEntryValue + " -- QuitWait");
                            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 2);
                            fromEntryValue = 2;
                            StartCoroutine(QuitWait());

                        }
                        else if (Application.loadedLevel > 0)
                        {



                            if (printDebug) Debug.Log("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");
                            Application.LoadLevelAsync(gotoQuitLevel);


                        }
                        else
                        {

                            if (printDebug) Debug.Log("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");
                            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 2);
                            fromEntryValue = 2;
                            StartCoroutine(QuitWait());
                        }
                    }

                    // Closes the dialog, restores time and opens an external store page; the app
                    // keeps running.
                    if (GUI.Button(new Rect(adX + (88f * myProportion) * imageSize, adY + (68f * myProportion) * imageSize, (80f * myProportion) * imageSize, (56f * myProportion) * imageSize), "more"))
                    {
                        if (savedTimeScale > 0)
                        {
                            Time.timeScale = savedTimeScale;
                        }

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban == true)
                        {
                            Destroy(myContainer);
                        }
                        quitActive = false;
                        Application.OpenURL("market://details?id=com.example.moregames");

                    }

                    // Closes the dialog and stores 99 in both cases. Outside the scene-0 entry
                    // case, an active QuitController object makes this object disable itself, and
                    // OnGUI stops at once.
                    if (GUI.Button(new Rect(adX + (168f * myProportion) * imageSize, adY + (68f * myProportion) * imageSize, (81f * myProportion) * imageSize, (56f * myProportion) * imageSize), "cancel"))
                    {
                        if (savedTimeScale > 0)
                        {
                            Time.timeScale = savedTimeScale;
                        }

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban == true)
                        {
                            Destroy(myContainer);
                        }
                        quitActive = false;
                        if (Application.loadedLevel == 0 && fromEntryValue == 1)
                        {
                            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 99);

                        }
                        else
                        {
                            UnityEngine.PlayerPrefs.SetInt("FromEnrty", 99);
                            if (GameObject.Find("QuitController"))
                            {
                                gameObject.SetActive(false);
                                return;
                            }
                        }

                    }
                    else
                    {
                        // When the cancel button was not clicked in this event, the current
                        // positive time scale is saved. If freezing is armed, the time scale is
                        // then set to 0.
                        if (Time.timeScale > 0)
                        {
                            savedTimeScale = Time.timeScale;
                            if (setTimeFreeze == true)
                            {
                                Time.timeScale = 0f;
                            }
                        }
                    }


                }
            }
            // The resume dialog is drawn separately from the quit dialog, and its button uses 70%
            // opacity.
            if (resumeActive == true)
            {
                GUI.depth = setToFront;
                GUI.DrawTexture(new Rect(adX, adY, imageSizeX * myProportion, imageSizeY * myProportion), imageBackgroundResume);
                GUI.color = new Color(1, 1, 1, 0.7f);
                if (Time.timeScale > 0)
                {
                    savedTimeScale = Time.timeScale;
                    if (setTimeFreeze == true)
                    {
                        Time.timeScale = 0f;
                    }
                }
                if (Time.timeScale <= 0 || setTimeFreeze == false)
                {

                    // The resume button appears once time is frozen, or at once when time is not
                    // to be frozen.
                    if (GUI.Button(new Rect(adX + (49f * myProportion) * imageSize, adY + (56f * myProportion) * imageSize, (154f * myProportion) * imageSize, (51f * myProportion) * imageSize), " "))
                    {
                        if (savedTimeScale > 0)
                        {
                            Time.timeScale = savedTimeScale;
                        }

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban == true)
                        {
                            Destroy(myContainer);
                        }
                        // Resume clears quitActive as well, so both dialogs close together.
                        quitActive = false;
                        resumeActive = false;
                    }


                }


            }
        }


        // Update is called once per frame
        void Update()
        {

            // On an Escape release, the quit dialog opens unless the resume dialog is showing.
            // FromEnrty is then read again to decide whether to quit or to leave scene 0.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                //Escape key was pressed

                if (resumeActive == false)
                {
                    quitActive = true;
                    if (rayban == true)
                    {
                        RayBanObject();
                    }

                    if (timeFreeze == true)
                    {
                        setTimeFreeze = true;
                    }
                }
                fromEntryValue = UnityEngine.PlayerPrefs.GetInt("FromEnrty");
                // A value of 2, a quit already chosen, or 1 in scene 0 stores 99 and starts the
                // quit.
                if (fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1))
                {

                    if (fromEntryValue != 99)
                    {
                        if (printDebug) Debug.Log("Update ----- Quit Pressed");
                        UnityEngine.PlayerPrefs.SetInt("FromEnrty", 99);
                        StartCoroutine(QuitWait());
                    }

                }
                // fromEntryValue still holds the value read above, so a release that has just
                // started a quit does not also load. In scene 0 with 99 and no load in progress,
                // it moves to scene nextLevel.
                if (Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel)
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene(nextLevel);
                }
            }

            // While the blocker exists, it is turned each frame so that its forward axis points
            // back toward the camera and it shares the camera's up, keeping it square to the view.
            if (amActive == true)
            {
                myContainer.transform.LookAt(myContainer.transform.position +
                    m_Camera.transform.rotation * Vector3.back,
                    m_Camera.transform.rotation * Vector3.up);
            }
        }
    }
}
