using UnityEngine;

namespace QualeNix
{
	public class TouchButtonUrl : MonoBehaviour {

		public string buttonUrl = "https://play.google.com/store/apps/details?id=com.example.gingerbreadrun";
		
		// If a TouchButton with a TouchButtonUrl script is clicked, "TouchOnUp" is called
		// It redirects the Player to the set website
		public void TouchOnUp(Vector3 screenPos){
			Application.OpenURL(buttonUrl);
		}
	}
}
