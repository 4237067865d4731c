/*
 * Shows a full-screen image with invisible buttons laid over it, chosen by whether the screen is
 * wider than tall. One button area opens a store page; the other either quits the app or loads
 * scene nextLevel, depending on the FromEnrty value in PlayerPrefs. Quitting goes through
 * QuitWait, which waits one frame before calling Application.Quit. OnApplicationQuit then writes
 * FromEnrty as 99, saves, and kills the process.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

namespace BrineZa
{
    public class ShowPreAd : MonoBehaviour
    {
        public bool printDebug = false;
        public Texture2D preAdImagePortrait;
        public Texture2D preAdImageLandscape;
        private float calculatePosition;
        public bool landscape = false;
        private float myProportion;
        private Rect rectIcon;
        private float rectIconSize;

        private float rectIconX;
        private float rectIconY;
        public GUIStyle myGuiStyle;
        private float myProportionheight;
        private float myProportionwidth;
        private bool dieApp;
        public int nextLevel = 1;

        // Use this for initialization

        void Start()
        {
            dieApp = false;

            PlayerPrefs.SetInt("HomeButtonPressedInGame", 0);
        }

        void OnGUI()
        {
            GUI.depth = 0;

            // LANDSCAPE

            if (Screen.width > Screen.height)
            {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), preAdImageLandscape, ScaleMode.ScaleToFit, false);

                // Alpha 0 applies to every control drawn after this line in the OnGUI pass, so the
                // buttons catch taps but draw nothing over the image.
                GUI.color = new Color(1, 1, 1, 0);

                if (GUI.Button(new Rect(0f, 0f, Screen.width, Screen.height / 2), "1 Button"))
                {
                    if (printDebug)
                        UnityEngine.Debug.Log("Go to Store");

                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.talking.a3headeddragon");
                }

                if (GUI.Button(new Rect(0f, Screen.height / 2, Screen.width, Screen.height / 2), "1 Button"))
                {
                    if (printDebug)
                        UnityEngine.Debug.Log("Load Entry Page");

                    // A stored value of 1 is replaced by 99 before the app quits. Any other value,
                    // including 0 when the key is unset, loads nextLevel instead.
                    if (PlayerPrefs.GetInt("FromEnrty") == 1)
                    {
                        PlayerPrefs.SetInt("FromEnrty", 99);

                        StartCoroutine(QuitWait());
                    }
                    else
                    {
                        Application.LoadLevelAsync(nextLevel);
                    }
                }

            } else
            {

                // PORTRIAT

                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), preAdImagePortrait, ScaleMode.ScaleToFit, false);

                float proportionHeight = (float) Screen.height / (float) preAdImagePortrait.height;
                float proportionWidth = (float) Screen.width / (float) preAdImagePortrait.width;

                // The smaller ratio is the scale ScaleToFit uses. For example, a 1080x1920 screen
                // with a 1080x1600 image gives 1.2 against 1, so myProportion is 1.
                if (proportionHeight < proportionWidth)
                {
                    myProportion = proportionHeight;

                } else
                {
                    myProportion = proportionWidth;
                }

                // This is the top edge of the letterboxed image. Both halvings are integer
                // divisions, so odd sizes round down. With the example above: 960 - 800*1 = 160.
                calculatePosition = (Screen.height / 2) - ((preAdImagePortrait.height / 2) * myProportion);

                GUI.color = new Color(1, 1, 1, 0);

                // The top button runs from the screen top down to 415 image pixels below the
                // image's top edge, scaled to screen size.
                if (GUI.Button(new Rect(0f, 0f, Screen.width, calculatePosition + (415f * myProportion)), "1 Button"))
                {
                    if (printDebug)
                        UnityEngine.Debug.Log("Go to Store");

                    Application.OpenURL("market://search?q=qualatra");
                }
                
                // This button spans the whole screen, including the area of the store button
                // above.
                if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), "2 Button"))
                {
                    if (printDebug)
                        UnityEngine.Debug.Log("Load Entry Page");

                    int fromEntryValue = PlayerPrefs.GetInt("FromEnrty");
                    if (fromEntryValue == 1)
                    {
                        PlayerPrefs.SetInt("FromEnrty", 99);

                        StartCoroutine(QuitWait());
                    }
                    else
                    {
                        Application.LoadLevelAsync(nextLevel);
                    }
                }
            }
        }

        /// <summary>
        /// dieApp lets only the first call go on to quit, even if the button is hit on several
        /// frames. The loop yields once, delaying Application.Quit by one frame.
        /// </summary>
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

            // Save must run before Kill, or the 99 may not be written to disk.
            PlayerPrefs.SetInt("FromEnrty", 99);
            PlayerPrefs.Save();

            Process.GetCurrentProcess().Kill();
        }
    }
}
