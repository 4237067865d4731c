/*
 * A back button that is shown only while LevelManager is in ShowLevels mode and takes input only
 * then. Each frame it reads the first touch, or the left mouse button when no touch is present,
 * and checks whether the press or release point falls inside a rectangle made from this object's
 * own world position and scale. A press inside sends ButtonActionStart. Any hit starts a delayed
 * coroutine that resets LevelManager's page state and shows the group pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QualeNix
{
    public class BackToGroups : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so if several objects carry this script, the last one to wake is
        /// kept.
        /// </summary>
        public static BackToGroups instance;

        private Vector3 currTouchPos;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // Outside ShowLevels, child 0 is hidden and the frame ends before any input is read.
            if (LevelManager.instance.mode != LevelManager.Mode.ShowLevels)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                return;
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            // True only on the press frame: touch Began or mouse down.
            bool initial = false;
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
                {
                    currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                }
                else if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                {
                    currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    initial = true;
                }
                else
                {
                    // Moved, Stationary and Canceled touches do nothing, and mouse input is
                    // ignored while a touch exists.
                    return;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                initial = true;
            }
            else
            {
                return;
            }

            // The rectangle is centred on the position, with lossyScale as its size: position
            // (2,1) and scale (1,0.5) give x 1.5..2.5 and y 0.75..1.25. The touch's z is dropped.
            var buttonRect = new Rect(transform.position.x - transform.lossyScale.x / 2f, transform.position.y - transform.lossyScale.y / 2f, transform.lossyScale.x, transform.lossyScale.y);
            if(buttonRect.Contains(new Vector3(currTouchPos.x, currTouchPos.y, 0))) {

                if (initial)
                {
                    // The message carries the world point and causes no error if no component
                    // handles it.
                    transform.SendMessage("ButtonActionStart", currTouchPos, SendMessageOptions.DontRequireReceiver);
                }

                // This starts on press and release frames alike, so one tap schedules two runs.
                // Each run writes the same values.
                StartCoroutine(WaitMe(0.47f));
            }
        }

        IEnumerator WaitMe(float sec)
        {
            yield return new WaitForSeconds(sec);
            // EnableGroupShowing then sets the page count again and reopens the group page seen last.
            LevelManager.instance.currentPage = 1;
            // The page count becomes the number of entries in groupPages.
            LevelManager.instance.countPages = LevelManager.instance.groupPages.Count;
    		LevelManager.instance.EnableGroupShowing(true);
        }
    }
}
