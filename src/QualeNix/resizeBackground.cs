/*
 * Rescales the object's local x and z once at start, so that a background laid out for calcWidth
 * by calcHeight suits other screen aspect ratios.
 */
using UnityEngine;

namespace QualeNix
{
	public class resizeBackground : MonoBehaviour
	{
		public int calcHeight = 800;
		public int calcWidth = 480;
		public bool bestFit = true;

		void Start ()
		{
			float layoutRatio = (float)calcWidth / calcHeight;
			float screenRatio = (float)Screen.width / Screen.height;
			// Both axes are multiplied by screenRatio / layoutRatio: a 480x800 layout (0.6) on a
			// 1080x1920 screen (0.5625) gives a factor of 0.9375.
			float xSide = gameObject.transform.localScale.x / layoutRatio * screenRatio;
			float zSide = gameObject.transform.localScale.z / layoutRatio * screenRatio;
			
			if (bestFit) {
				// With bestFit, a screen wider than the layout keeps the original scale, and only
				// narrower screens shrink it.
				if (layoutRatio < screenRatio) {
					xSide = gameObject.transform.localScale.x;
					zSide = gameObject.transform.localScale.z;
				} else {
					xSide = gameObject.transform.localScale.x / layoutRatio * screenRatio;
					zSide = gameObject.transform.localScale.z / layoutRatio * screenRatio;
				}
			}
			
			gameObject.transform.localScale = new Vector3(xSide, gameObject.transform.localScale.y, zSide);
		}
	}
}
