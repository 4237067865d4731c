/*
 * Tests a new touch or left click, converted to world space through cam, against a rectangle
 * centered on the object and sized by its localScale. A hit sends ButtonActionStart to this object
 * and makes Constructor rebuild the level it is on.
 */
using UnityEngine;

namespace Qualatra {
    public class RestartButton : MonoBehaviour {

        public static RestartButton instance;

        public Camera cam;
        private Vector3 touchPoint;
        private Rect rect;

        void Awake () {
            
            instance = this;

        }

        void Update () {

            if (Input.touchCount > 0) {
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

            rect = new Rect (transform.position.x - transform.localScale.x * 0.5f, transform.position.y - transform.localScale.y * 0.5f, transform.localScale.x, transform.localScale.y);
            if (rect.Contains (new Vector3 (touchPoint.x, touchPoint.y, 0f))) {
                Action ();
            }

        }

        void Action () {

            gameObject.SendMessage ("ButtonActionStart",SendMessageOptions.DontRequireReceiver);
            // Passes Constructor's own levelNumber back in, so the same level is built again.
            Constructor.instance.LoadLevel (Constructor.instance.levelNumber);
        }

    }

}
