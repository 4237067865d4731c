/*
 * On Awake, if the screen is not already portrait, forces it, turns off all autorotation and
 * reapplies full-screen resolution with width and height swapped.
 */
using UnityEngine;

public class PortraitOrientation : MonoBehaviour 
{
	private void Awake()
	{	
		if(Screen.orientation != ScreenOrientation.Portrait)
		{
			Screen.orientation = ScreenOrientation.Portrait;
			
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			
			Screen.SetResolution(Screen.height, Screen.width, true);
		}
	}
}
