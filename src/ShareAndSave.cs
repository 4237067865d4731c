using UnityEngine;
using System.IO;

// Beside MenuManager: saves the screen as a photo under persistentDataPath and hands it to the share
// plugin. The objects that must not be in the photo are hidden first; MenuManager shows them again
// when the photo is saved or the share ends.
public class ShareAndSave : MonoBehaviour
{
	public string fileName = "Princess.png";
	public string message = "";

	public string ImagePath {
		get { return Path.Combine (Application.persistentDataPath, fileName); }
	}

	public void SaveImage ()
	{
		foreach (GameObject obj in GetComponent<MenuManager> ().screenshotDissapearObjects) {
			obj.SetActive (false);
		}
		Application.CaptureScreenshot (ImagePath);
	}

	public void ShareImage ()
	{
		SaveImage ();
		GetComponent<MenuManager> ().diffusion.Share (message, ImagePath);
	}
}
