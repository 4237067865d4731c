/*
 * Opens the url set in the inspector when ButtonsTouchCheck delivers a tap.
 */
using UnityEngine;

namespace QualeNix
{	
	public class ButtonUrl : MonoBehaviour {

		public string url;

		public ButtonUrl()
		{ 
		
		}

		public void ButtonAction(Vector3 touchPos) 
		{
            Application.OpenURL(url);
        }
    }
}
