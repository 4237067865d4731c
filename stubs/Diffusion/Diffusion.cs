// Stand-in for the Diffusion share plugin: the device's share sheet for an image and a message.
// Here the sheet is drawn with the immediate GUI, one button per platform and a Cancel button; the
// choice is answered on eventReceiver with OnCompleted(DiffusionPlatform) or OnCancelled().
using System;
using UnityEngine;

public enum DiffusionPlatform { Mail, Facebook, Twitter }

public class Diffusion : MonoBehaviour
{
	public GameObject eventReceiver;
	string sharedImage;

	public void Share(string message, string imagePath)
	{
		Debug.Log("Diffusion: share \"" + message + "\" with " + imagePath);
		sharedImage = imagePath;
	}

	void OnGUI()
	{
		if (sharedImage == null) return;
		float w = Screen.width, y = Screen.height - 70f;
		foreach (DiffusionPlatform platform in Enum.GetValues(typeof(DiffusionPlatform)))
		{
			y -= 70f;
			if (GUI.Button(new Rect(0f, y, w, 60f), platform.ToString()))
			{
				sharedImage = null;
				Debug.Log("Diffusion: shared on " + platform);
				eventReceiver.SendMessage("OnCompleted", platform);
			}
		}
		if (GUI.Button(new Rect(0f, Screen.height - 70f, w, 60f), "Cancel"))
		{
			sharedImage = null;
			Debug.Log("Diffusion: cancelled");
			eventReceiver.SendMessage("OnCancelled");
		}
	}
}
