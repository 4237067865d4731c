using UnityEngine;

/// <summary>
/// The exit prompt that EscapeEvent opens on "ExitConfirmDialog". Once shown, its buttons quit the
/// application or close the prompt.
/// </summary>
public class ConfirmDialog : MonoBehaviour
{
	private bool shown;

	public void Show()
	{
		shown = true;
	}

	void OnGUI()
	{
		if (!shown)
			return;

		float w = Screen.width * 0.8f, x = Screen.width * 0.1f, y = Screen.height * 0.4f;
		GUI.Label(new Rect(x, y, w, 60), "Quit the game?", new GUIStyle());
		if (GUI.Button(new Rect(x, y + 60, w / 2, 60), "Yes"))
			Application.Quit();
		if (GUI.Button(new Rect(x + w / 2, y + 60, w / 2, 60), "No"))
			shown = false;
	}
}
