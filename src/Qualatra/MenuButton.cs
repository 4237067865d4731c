/*
 * Makes an area of the scene work as a menu button. Each frame it takes a new touch or a left
 * mouse press, converts it to world space through cam, and tests it against a rectangle built from
 * the object's position and scale. A hit sends ButtonActionStart to this object. After 0.17
 * seconds it flags the return from gameplay, sets Constructor.handStateMode to 3 and loads the
 * level-manager scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Qualatra {

    public class MenuButton : MonoBehaviour {

        public static MenuButton instance;

        public Camera cam;
        private Vector3 touchPoint;
        private Rect rect;

        void Awake () {
            
            instance = this;

        }

        void Update () {

            if (Input.touchCount > 0) {
                // While a finger is down, only its Began frame counts; other touch phases end the
                // frame without checking the mouse.
                if (Input.GetTouch (0).phase.Equals (TouchPhase.Began)) {
                    touchPoint = cam.ScreenToWorldPoint (Input.GetTouch (0).position);
                } else {
                    return;
                }
            } else if (Input.GetMouseButtonDown (0)) {
                touchPoint = cam.ScreenToWorldPoint (Input.mousePosition);
            } else {
                return;
            }

            // The rectangle is centered on the position and sized by localScale; e.g. position
            // (2,1) with scale (1,0.5) spans x 1.5 to 2.5 and y 0.75 to 1.25.
            rect = new Rect (transform.position.x - transform.localScale.x * 0.5f, transform.position.y - transform.localScale.y * 0.5f, transform.localScale.x, transform.localScale.y);
            if (rect.Contains (new Vector3 (touchPoint.x, touchPoint.y, 0f))) {
                Action ();
            }

        }

        void Action () {
            
            gameObject.SendMessage ("ButtonActionStart",SendMessageOptions.DontRequireReceiver);
            StartCoroutine (WaitMe (0.17f));

        }

        IEnumerator WaitMe (float waitingSeconds) {

            yield return new WaitForSeconds (waitingSeconds);

            QualeNix.LevelManager.SetReturnedFromGame (true);
            Constructor.handStateMode = 3;
            SceneManager.LoadScene ("TapBox_InApp_Level_Manager");

        }

    }

}
