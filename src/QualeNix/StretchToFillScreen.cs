using UnityEngine;

namespace QualeNix
{
	/// <summary>
	/// Scales the camera and this transform by the ratio of the real screen to the width x height
	/// reference.
	/// </summary>
	public class StretchToFillScreen : MonoBehaviour {
		
		public static StretchToFillScreen instance;
		
		// camera to resize (if null, it uses the main camera)
		public Camera cam;
		public float width = 640;
		public float height = 960;
		public float f1, f2;
		// default camera orthographic size
		float startCamSize;
		// default transform scale
		Vector3 startScale;

		
		void Start() {
			instance = this;
			
			// if no camera assigned, it gets the main camera
			if (null == cam && null == GetComponent<Camera>()) {
				cam = Camera.main;
			}else if(null == cam){
				cam = GetComponent<Camera>();
			}
			
			// record camera orthographic size
			if(cam.orthographic){
				startCamSize = cam.orthographicSize;
			}else{
				// For a perspective camera the field of view is stored here; the tangent of its
				// half angle is scaled the same way.
				startCamSize = cam.fieldOfView;
			}
			
			// record transform scale
			startScale = transform.localScale;
			
			SetScale();
		}
		
		void Update() {
			
			SetScale();
			
			// adjust camera's orthographic size based on screen height
			if(cam.orthographic){
				cam.orthographicSize = startCamSize * f2;
			}else{
				cam.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(startCamSize * 0.5f * Mathf.Deg2Rad) * f2) * Mathf.Rad2Deg;
			}
			
			// adjust scale (very useful for background tiling)
			transform.localScale = new Vector3( startScale.x * f1, startScale.y * f2, startScale.z );
		}
		
		public void SetScale(){
			// Example: a 1280x1920 screen against 640x960 gives f1 = 2 and f2 = 2. The camera
			// follows f2 (height) only.
			f1 = Screen.width / width;
			f2 = Screen.height / height;
		}
	}
}
