/*
 * Drives a horizontal slider handle whose value is stored as a percentage under sliderName through
 * EntryPage.GetFloat and SetFloat. Each frame UpdateTouch may drag the handle and save a new
 * percentage. SetOffsetPos then reads the stored value back and places the handle from it, so the
 * stored value alone decides the position. LateUpdate adds the name and value labels to TextTool's
 * lists.
 */
using UnityEngine;

namespace QualeNix
{
	public class Slider : MonoBehaviour
	{
		public string sliderName;
		public float leftLimitX;
		public float rightLimitX;

		private float _percents;
		private float handleX;
		private bool _wasTouch;
		private Vector3 currTouchPos;
		private Vector3 lastTouchPos;

		void Start ()
		{
			_wasTouch = false;
			SetOffsetPos ();
		}

		void Update ()
		{
			UpdateTouch ();
			SetOffsetPos ();
		}

		void SetOffsetPos ()
		{
			// An unsaved slider starts at 50%.
			_percents = EntryPage.GetFloat (sliderName, 50.0f);

			// leftLimitX is expected to be the larger value, with 0% at leftLimitX. For left 2 and
			// right -2, 25% gives 2 - 4 * 0.25 = 1, and the clamp keeps the result between the
			// limits.
			handleX = leftLimitX - (Mathf.Abs (rightLimitX - leftLimitX) * (_percents / 100.0f));
			handleX = Mathf.Clamp (handleX, rightLimitX, leftLimitX);

			transform.localPosition = new Vector3 (handleX, transform.localPosition.y, transform.localPosition.z);
			
		}

		void UpdateTouch ()
		{
			// Check touch screen
			if (Input.touchCount > 0) {
				// The first touch takes precedence; the mouse is read only when there are no
				// touches.
				this.currTouchPos = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
				
				if (Input.GetTouch (0).phase.Equals (TouchPhase.Ended)) {
					this._wasTouch = false;
					return;
				}
			} else {
				// Check mouse position
				this.currTouchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

				if (Input.GetMouseButtonUp (0)) {
					this._wasTouch = false;
					return;
				}
			}
			
			// World-space hit box centred on the handle and sized by its lossyScale.
			Rect handleTouchRect = new Rect (transform.position.x - transform.lossyScale.x * .5f,
			                                 transform.position.y - transform.lossyScale.y * .5f,
			                                 transform.lossyScale.x,
			                                 transform.lossyScale.y);
			if (handleTouchRect.Contains (new Vector3 (this.currTouchPos.x, this.currTouchPos.y, 0.0f))) {
				if (Input.touchCount > 0) {
					// A drag starts only when the press begins inside the handle, and the handle
					// does not move on that frame.
					if (Input.GetTouch (0).phase.Equals (TouchPhase.Began)) {
						this._wasTouch = true;
						this.lastTouchPos = currTouchPos;
						return;
					}
				} else if (Input.GetMouseButtonDown (0)) {
					this._wasTouch = true;
					this.lastTouchPos = currTouchPos;
					return;
				}
			}
			
			if (!_wasTouch)
				return;

			// Moves the handle by the pointer's world x change since the last frame; SetOffsetPos
			// then places it again from the saved value.
			transform.position += new Vector3 (this.currTouchPos.x - lastTouchPos.x, 0.0f, 0.0f);
			
			this.lastTouchPos = this.currTouchPos;

			currTouchPos = transform.localPosition;
			currTouchPos.x = Mathf.Clamp (currTouchPos.x, rightLimitX, leftLimitX);
			
			// Fraction of the distance from the left limit: for left 2, right -2 and x = 1, the
			// result is 1 / 4 = 0.25, saved as 25.
			_percents = Mathf.Abs (currTouchPos.x - leftLimitX) / Mathf.Abs (rightLimitX - leftLimitX);

			EntryPage.SetFloat (sliderName, _percents * 100.0f);
		}

		void LateUpdate ()
		{
			TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
			TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.77f));
			TextTool.instance.colors.Add (Color.white);
			TextTool.instance.labels.Add (sliderName + ":");
			TextTool.instance.positions.Add (new Vector2 (transform.parent.position.x, transform.parent.position.y + (transform.lossyScale.y * 1.25f)));

			TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
			TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.57f));
			TextTool.instance.colors.Add (Color.white);
			// By now SetOffsetPos has reloaded _percents as 0–100, so 25 shows as "25.00%".
			TextTool.instance.labels.Add (string.Format ("{00:F2}%", _percents));
			TextTool.instance.positions.Add (new Vector2 (transform.position.x, transform.position.y - (transform.lossyScale.y*1f)));
		}
	}
}
