// Stand-in for the ScreenshotManager plugin: it saves what the screen shows into the device's photo
// album and then raises ScreenshotFinishedSaving with the saved file's path. Here the album is a
// folder under persistentDataPath, and the engine's capture writes the (blank) screen.
using System;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	public static event Action<string> ScreenshotFinishedSaving;

	public static void SaveScreenshot(string fileName, string albumName)
	{
		string folder = Path.Combine(Application.persistentDataPath, albumName);
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, fileName + ".png");
		Application.CaptureScreenshot(path);
		if (ScreenshotFinishedSaving != null) ScreenshotFinishedSaving(path);
	}
}
