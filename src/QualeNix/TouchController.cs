using UnityEngine;

namespace QualeNix
{
	// Transfers every touch into an event so other scripts can use it
	public class TouchController : MonoBehaviour {
	
		public static TouchController instance;
		
		/// <summary>
		/// Only these transforms are hit-tested. If hitboxes overlap, the earlier entry wins.
		/// </summary>
		public Transform[] buttons;
		Transform touchedButton;
		
		void Awake () {
			instance = this;
		}
		
		void CheckMouseInput () {
			if (Input.GetMouseButtonDown (0)) { // Mouse touched down
				touchedButton = GetTouchedButton(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				if (null != touchedButton) { // if mouse is pressed down on a button
					// With DontRequireReceiver, a button without this method is skipped without
					// error.
					touchedButton.SendMessage("TouchOnDown", Input.mousePosition, SendMessageOptions.DontRequireReceiver);
				}
			} else if (Input.GetMouseButtonUp (0)) { // Mouse touch released
				touchedButton = GetTouchedButton(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				if (null != touchedButton) { // if mouse is clicked up on a button
					touchedButton.SendMessage("TouchOnUp", Input.mousePosition, SendMessageOptions.DontRequireReceiver);
				}
			} else if (Input.GetMouseButton (0)) { // Mouse is pressed
				touchedButton = GetTouchedButton(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				if (null != touchedButton) { // if mouse is being dragged around on a button
					touchedButton.SendMessage("TouchOnDrag", Input.mousePosition, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		void CheckTouchInput () {
			// Only the first touch is read. Stationary and Canceled phases send nothing.
			if (Input.GetTouch(0).phase.Equals(TouchPhase.Began)) { // Touches a button area
				touchedButton = GetTouchedButton(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
				if (null != touchedButton) { // if touch is pressed down on a button
					touchedButton.SendMessage("TouchOnDown", (Vector3)Input.GetTouch(0).position, SendMessageOptions.DontRequireReceiver);
				}
			} else if (Input.GetTouch(0).phase.Equals(TouchPhase.Ended)) { // Touch is released from a button area
				touchedButton = GetTouchedButton(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
				if (null != touchedButton) { // if touch is released from a button
					touchedButton.SendMessage("TouchOnUp", (Vector3)Input.GetTouch(0).position, SendMessageOptions.DontRequireReceiver);
				}
			} else if (Input.GetTouch(0).phase.Equals(TouchPhase.Moved)) { // Touch is being dragged over a button area
				touchedButton = GetTouchedButton(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
				if (null != touchedButton) { // if touch is moved around after a touch
					touchedButton.SendMessage("TouchOnDrag", (Vector3)Input.GetTouch(0).position, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		// returns the button whose hitbox contains the given world point, or null
		Transform GetTouchedButton(Vector3 screenToWorldPoint) {
			foreach (Transform t in buttons) { // Loop through the buttons contained in the array of buttons
				// The hitbox is an axis-aligned rectangle centred on the button, sized by its
				// world scale, with rotation ignored. Example: position (2,1) and scale (1,0.5)
				// cover x 1.5–2.5 and y 0.75–1.25.
				if (new Rect(t.position.x-t.lossyScale.x*0.5f, t.position.y-t.lossyScale.y*0.5f, t.lossyScale.x, t.lossyScale.y).Contains(new Vector3(screenToWorldPoint.x, screenToWorldPoint.y,0))) { // if the checked area is contained by the button
					return t;
				}
			}
			return null;
		}

		void Update () {
			// Touch takes priority; the mouse is read only when there are no touches.
			if (Input.touchCount > 0) { // If more touches occur
				CheckTouchInput(); // Go in the methode for checking the touch input
			} else { // If there are no touches
				CheckMouseInput(); // Mouse input will be checked instead
			}
		}
	}
}
