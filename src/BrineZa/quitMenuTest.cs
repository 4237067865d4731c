using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Diagnostics;

namespace BrineZa
{
    /// <summary>
    /// In-game overlay with quit, more, cancel and resume. It can freeze Time.timeScale while open
    /// and can place a large collider in front of the camera.
    /// </summary>
    public class quitMenuTest : MonoBehaviour
    {
        public bool printDebug = false;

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

        public int marginOverall = 0;
        public int marginLeft = 0;
        public int marginRight = 0;
        public int marginTop = 0;
        public int marginBottom = 0;

        public float imageSizeLandscape;
        public float imageSizePortrait;
        private float imageSize;

        private float myProportion;
        private float adX;
        private float adY;

        private float imageSizeY;
        private float imageSizeX;

        public int gotoQuitLevel = 0;

        Camera m_Camera;
        private bool amActive = false;
        private GameObject myContainer;
        private float savedTimeScale;
        public bool rayban = false;
        private bool setTimeFreeze = false;
        public float raybanDistance = 5f;
        public bool timeFreeze = true;
        private bool dieApp = false;
        public int setToFront = -2000000;
        private int fromEntryValue = 99;
        public int nextLevel = 1;

        // Use this for initialization

        void Start()
        {
            // Cached here and re-read on pause and on Escape, because other scripts and scenes
            // change the same key.
            fromEntryValue = PlayerPrefs.GetInt("FromEnrty");

            sWidth = Screen.width;
            sHeigth = Screen.height;

            placingx = sWidth / 2;
            placingy = sHeigth / 2;

            if (sWidth > sHeigth)
            {
                imageSize = imageSizeLandscape;
            } else
            {
                imageSize = imageSizePortrait;
            }

            float ratioY = (float)Screen.height / imageBackground.height;
            float ratioX = (float)Screen.width / imageBackground.width;

            // The overlay is half the texture size times the orientation factor. For example, a
            // 512x256 texture with imageSize 1 gives 256x128, before the screen scale is applied.
            imageSizeY = imageBackground.height / 2f * imageSize;
            imageSizeX = imageBackground.width / 2f * imageSize;

            // The smaller ratio keeps the whole texture on screen. A 1920x1080 screen with a
            // 512x256 texture gives min(4.22, 3.75) = 3.75.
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
        /// Checks run in order, so when several anchor flags are set, the last true one wins. With
        /// none set, adX and adY keep their previous values (0 at start).
        /// </summary>
        void createImage()
        {
            if (LeftTop)
            {
                adX = (marginOverall + marginLeft) * myProportion; //Sets the X to the left with a margin
                adY = (marginOverall + marginTop) * myProportion; //Sets the Y to the top with a margin
            }

            if (MiddleTop)
            {
                adX = placingx - (imageSizeX / 2 * myProportion); //Sets the X to the middle (adding or subtracting half of the lenght of the image size to it)
                adY = (marginOverall + marginTop) * myProportion; //Sets the Y to the top with a margin
            }

            if (RightTop)
            {
                adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion); //Sets the X to the right side minusing the image size and the margin to bring it back to the left
                adY = (marginOverall + marginTop) * myProportion; //Sets the Y to the top with a margin
            }



            if (LeftMiddle)
            {
                adX = (marginOverall + marginLeft) * myProportion; //Sets the X to the left with a margin
                adY = placingy - (imageSizeY / 2 * myProportion); //Sets the Y to the middle (adding or subtracting half of the lenght of the image size to it)
            }

            if (Middle)
            {
                adX = placingx - (imageSizeX / 2 * myProportion); //Sets the X to the middle (adding or subtracting half of the lenght of the image size to it)
                adY = placingy - (imageSizeY / 2 * myProportion); //Sets the Y to the middle (adding or subtracting half of the lenght of the image size to it)
            }

            if (RightMiddle)
            {
                adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion); //Sets the X to the right side minusing the image size and the margin to bring it back to the left
                adY = placingy - (imageSizeY / 2 * myProportion); //Sets the Y to the middle (adding or subtracting half of the lenght of the image size to it)
            }



            if (LeftBottom)
            {
                adX = (marginOverall + marginLeft) * myProportion; //Sets the X to the left with a margin
                adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion); //Sets the Y to the bottom minusing the image size and the margin to bring it back to the top
            }

            if (MiddleBottom)
            {
                adX = placingx - (imageSizeX / 2 * myProportion); //Sets the X to the middle (adding or subtracting half of the lenght of the image size to it)
                adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion); //Sets the Y to the bottom minusing the image size and the margin to bring it back to the top
            }

            if (RightBottom)
            {
                adX = sWidth - ((imageSizeX + marginOverall + marginRight) * myProportion); //Sets the X to the right side minusing the image size and the margin to bring it back to the left
                adY = sHeigth - ((imageSizeY + marginOverall + marginBottom) * myProportion); //Sets the Y to the bottom minusing the image size and the margin to bring it back to the top
            }
        }

        /// <summary>
        /// A pause opens the resume overlay, but not while the quit overlay is already showing.
        /// </summary>
        public void OnApplicationPause(bool isPaused)
        {
            if (!quitActive && isPaused)
            {
                fromEntryValue = PlayerPrefs.GetInt("FromEnrty");

                resumeActive = true;

                if (rayban)
                    RayBanObject();

                if (timeFreeze)
                    setTimeFreeze = true;
            }
        }

        IEnumerator QuitWait()
        {
            if (printDebug)
                UnityEngine.Debug.Log("IEnumerator QuitWait()");

            if (dieApp == false)
            {
                dieApp = true;
                for (int i = 0; i < 1; i++)
                {
                    yield return null;
                }

                Application.Quit();

            }
        }

        void OnApplicationQuit()
        {
            if (printDebug)
                UnityEngine.Debug.Log("void OnApplicationQuit()");

            PlayerPrefs.SetInt("FromEnrty", 99);
            fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
            PlayerPrefs.Save();

            Process.GetCurrentProcess().Kill();
        }

        void RayBanObject()
        {
            // The name lookup stops a second collider from being created on repeated pauses or
            // Escape presses.
            if (GameObject.Find("RayBan Object (Quit Menu)") == null)
            {
                m_Camera = Camera.main;

                amActive = true;
                myContainer = new GameObject();
                myContainer.name = "RayBan Object (Quit Menu)";
                // A large, thin box. Its collider sits a little past the near clip plane from the
                // camera, so it can catch raycasts meant for objects behind it.
                myContainer.transform.localScale = new Vector3(1000, 1000, 0.1f);

                myContainer.transform.position = this.transform.position;
                myContainer.AddComponent<BoxCollider>();

                myContainer.transform.position = m_Camera.transform.position;
                myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
            }
        }

        void OnGUI()
        {

            // IS QUIT ACTIVE
            if (quitActive)
            {

                // The quit overlay is drawn only outside scene 0, or in scene 0 once FromEnrty is
                // 99 or 0 (reset, or never stored).
                if (fromEntryValue == 99 || fromEntryValue == 0 || Application.loadedLevel != 0)
                {
                    GUI.depth = setToFront;
                    GUI.DrawTexture(new Rect(adX, adY, imageSizeX * myProportion, imageSizeY * myProportion), imageBackground);

                    //GREY QUIT
                    GUI.color = new Color(1, 1, 1, 0f);

                    // Button offsets are texture pixels scaled by both the screen proportion and
                    // imageSize, so they line up with the drawn image.
                    if (GUI.Button(new Rect(adX + (8 * myProportion * imageSize), adY + (68 * myProportion * imageSize), 80 * myProportion * imageSize, 56 * myProportion * imageSize), "quit"))
                    {
                        // The saved scale is restored only if it is positive, so a zero is never
                        // written back as the game speed.
                        if (savedTimeScale > 0)
                            Time.timeScale = savedTimeScale;

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban)
                            Destroy(myContainer);

                        quitActive = false;

                        // QUIT

                        if (Application.loadedLevel == 0 && fromEntryValue == 1)
                        {
                            if (printDebug)
                                UnityEngine.Debug.Log("FromEntryValue = " + fromEntryValue + " -- QuitWait");

                            PlayerPrefs.SetInt("FromEnrty", 2);
                            fromEntryValue = 2;

                            StartCoroutine(QuitWait());

                        }
                        else if (Application.loadedLevel > 0)
                        {
                            if (printDebug)
                                UnityEngine.Debug.Log("FromEntryValue = " + fromEntryValue + " -- GoToPostAd");

                            Application.LoadLevelAsync(gotoQuitLevel);
                        }
                        else
                        {
                            if (printDebug)
                                UnityEngine.Debug.Log("ELSE FromEntryValue = " + fromEntryValue + " -- QuitWait");

                            PlayerPrefs.SetInt("FromEnrty", 2);
                            fromEntryValue = 2;

                            StartCoroutine(QuitWait());
                        }

                        //GREEN MORE

                    }

                    if (GUI.Button(new Rect(adX + (88 * myProportion * imageSize), adY + (68 * myProportion * imageSize), 80 * myProportion * imageSize, 56 * myProportion * imageSize), "more"))
                    {
                        if (savedTimeScale > 0)
                            Time.timeScale = savedTimeScale;

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban)
                            Destroy(myContainer);

                        quitActive = false;

                        // GET MORE
                        Application.OpenURL("market://details?id=com.example.gingerbreadrun");
                    }

                    // BLUE CANCEL

                    if (GUI.Button(new Rect(adX + (168 * myProportion * imageSize), adY + (68 * myProportion * imageSize), 81 * myProportion * imageSize, 56 * myProportion * imageSize), "cancel"))
                    {
                        if (savedTimeScale > 0)
                            Time.timeScale = savedTimeScale;

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban)
                            Destroy(myContainer);

                        quitActive = false;

                        // CANCEL

                        if (Application.loadedLevel == 0 && fromEntryValue == 1)
                        {
                            // Both branches reset FromEnrty to 99. Only the else branch may
                            // deactivate this object.
                            PlayerPrefs.SetInt("FromEnrty", 99);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("FromEnrty", 99);

                            // While a QuitController object exists, cancel hides this whole menu
                            // object, and the return stops drawing for this frame.
                            if (GameObject.Find("QuitController"))
                            {
                                gameObject.SetActive(false);
                                return;
                            }
                        }

                    } else
                    {

                        // The current scale is saved every frame before freezing. Once time is 0,
                        // the last positive value stays saved for the restore.
                        if (Time.timeScale > 0)
                        {
                            savedTimeScale = Time.timeScale;

                            if (setTimeFreeze)
                                Time.timeScale = 0;
                        }
                    }
                }
            } //End of Quit Active

            // RESUME ACTIVE

            if (resumeActive)
            {
                GUI.depth = setToFront;
                GUI.DrawTexture(new Rect(adX, adY, imageSizeX * myProportion, imageSizeY * myProportion), imageBackgroundResume);

                GUI.color = new Color(1, 1, 1, 0.7f);

                // The resume button appears once time reaches 0. If timeFreeze is off, time never
                // stops, so the button shows at once.
                if (Time.timeScale > 0)
                {
                    savedTimeScale = Time.timeScale;

                    if (setTimeFreeze)
                        Time.timeScale = 0;

                }
                if (Time.timeScale <= 0 || !setTimeFreeze)
                {
                    if (GUI.Button(new Rect(adX + (49 * myProportion * imageSize), adY + (56 * myProportion * imageSize), 154 * myProportion * imageSize, 51 * myProportion * imageSize), " "))
                    {
                        if (savedTimeScale > 0)
                            Time.timeScale = savedTimeScale;

                        setTimeFreeze = false;

                        amActive = false;
                        if (rayban)
                            Destroy(myContainer);

                        quitActive = false;
                        resumeActive = false;
                    }


                }
            }
        }

        void Update()
        {
            // OPEN THE QUIT MENU

            if (Input.GetKeyUp(KeyCode.Escape))
            {

                // While the resume overlay is up, Escape does not open the quit menu, but it still
                // runs the checks below.
                if (resumeActive == false)
                {
                    quitActive = true;

                    if (rayban)
                        RayBanObject();

                    if (timeFreeze)
                        setTimeFreeze = true;
                }

                fromEntryValue = PlayerPrefs.GetInt("FromEnrty");

                // QUIT

                if (fromEntryValue == 2 || (Application.loadedLevel == 0 && fromEntryValue == 1))
                {
                    if (fromEntryValue != 99)
                    {

                        if (printDebug)
                            UnityEngine.Debug.Log("Update ----- Quit Pressed");

                        PlayerPrefs.SetInt("FromEnrty", 99);

                        StartCoroutine(QuitWait());
                    }
                }

                // In scene 0 with FromEnrty at 99, Escape loads nextLevel unless a load is already
                // running.
                if (Application.loadedLevel == 0 && fromEntryValue == 99 && !Application.isLoadingLevel)
                {
                    SceneManager.LoadScene(nextLevel);
                }
            }

            // RAYBAN 


            if (amActive)
            {
                // Turns the collider to face the camera's view direction every frame while it
                // exists.
                myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
            }
        }
    }
}
