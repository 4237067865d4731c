using UnityEngine;
using System.Collections.Generic;

// The princess being made over: the save slot she belongs to and her look, as the option buttons
// put it together. At the last step MenuManager sends TakePhotoAndSave: the photo goes to the album
// and the look into the slot's keys, which MenuManager.LoadPrincessStats reads back.
public class PrincessManager : MonoBehaviour
{
	public int slot;
	public string albumName = "Princess";
	// Per "step_{s}" or "step_{s}_option_{o}" key: the button chosen and what it put on, if anything.
	readonly Dictionary<string, KeyValuePair<int, Renderer>> look = new Dictionary<string, KeyValuePair<int, Renderer>> ();

	string Key (int step, int option)
	{
		return "SaveSlot_" + slot + "_step_" + step + (step < 0 ? "" : "_option_" + option);
	}

	public void Choose (int step, int option, int buttonID, Renderer worn)
	{
		look [Key (step, option)] = new KeyValuePair<int, Renderer> (buttonID, worn);
	}

	void TakePhotoAndSave ()
	{
		MenuManager menu = FindObjectOfType (typeof(MenuManager)) as MenuManager;
		foreach (GameObject obj in menu.screenshotDissapearObjects) {
			obj.SetActive (false);
		}
		ScreenshotManager.SaveScreenshot ("Princess_" + slot, albumName);

		// The princess chosen at step -1, then each option's choice still on her; a taken-off
		// item or an option never chosen leaves no key.
		KeyValuePair<int, Renderer> choice;
		look.TryGetValue (Key (-1, -1), out choice);
		PlayerPrefs.SetInt (Key (-1, -1), choice.Key);
		for (int i = 0; i < 9; i++) {
			for (int j = 0; j < 5; j++) {
				if (look.TryGetValue (Key (i, j), out choice) && (choice.Value == null || System.Array.IndexOf (menu.lastRender, choice.Value) >= 0)) {
					PlayerPrefs.SetInt (Key (i, j), choice.Key);
				} else {
					PlayerPrefs.DeleteKey (Key (i, j));
				}
			}
		}
		Debug.Log ("Saved the look in slot " + slot);
	}
}
