/*
 * Shows a screen-space button only while the magic box is open, and hides its renderer otherwise.
 * A new touch or click is hit-tested against a rectangle built from the transform's position and
 * scale. A hit notifies the object's own scripts, may finish the level, and closes the box, which
 * hides the button on the next frame.
 */
using System;
using UnityEngine;

namespace Qualatra
{
    public class LevelCompletedButton : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the last button that wakes up holds the reference.
		/// </summary>
		public static LevelCompletedButton instance;

        public Camera cam;

        Vector3 touchPoint;
        Rect rect;

        private Renderer _renderer;


        private void Awake()
        {
            instance = this;

            _renderer = GetComponent<Renderer>();
        }

        private void Update()
        {
            // While the box is closed, the renderer stays hidden and input is ignored.
            if(!MagicBoxSurprises.isOpened)
            {
                if(null == _renderer)
                {
                    return;
                }

                if(_renderer.enabled)
                {
                    _renderer.enabled = false;
                }

                return;
            }

            if(null != _renderer && !_renderer.enabled)
            {
                _renderer.enabled = true;
            }

            // When any touch is present, the mouse is not checked. Only a touch in its Began phase
            // counts.
            if(Input.touchCount > 0)
            {
                if(Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                {
                    touchPoint = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
                }
                else
                {
                    return;
                }
            }
            else
            {
                if(Input.GetMouseButtonDown(0))
                {
                    touchPoint = cam.ScreenToWorldPoint(Input.mousePosition);
                }
                else
                {
                    return;
                }
            }

            // The rectangle is centred on the button and sized by its local scale, used as world
            // units.
            rect = new Rect(transform.position.x - transform.localScale.x * 0.5f, transform.position.y - transform.localScale.y * 0.5f, transform.localScale.x, transform.localScale.y);
            if(rect.Contains(new Vector3(touchPoint.x, touchPoint.y,0f)))
            {
                Action();
            }
        }

        private void Action()
        {
            // DontRequireReceiver lets the message go out even if no script handles it.
            SendMessage("ButtonActionStart", SendMessageOptions.DontRequireReceiver);

            // The level is completed only when no QualeNix.LevelCompleted instance exists and no
            // hand tutorial has run.
            if(null == QualeNix.LevelCompleted.instance && !Block.wasHandTutorial)
            {
                Grid.LevelCompleted(true);
            }

            MagicBoxSurprises.isOpened = false;
        }
    }
}
