/*
 * Starts play on tap, after clearing the home-pressed and returned-from-game flags. With
 * forceLoadScene it loads sceneName directly. Otherwise it looks for already-present objects named
 * activatePrefabInScene plus _LANDSCAPE, _PORTRAIT or _TOOL, activates them and hides this
 * button's parent. It loads sceneName only when none is found. It can also queue a centred "Start"
 * label in TextTool each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QualeNix
{	
	public class ButtonStart : MonoBehaviour {

		public bool forceLoadScene = false;
		public string sceneName = "TapBox_InApp_Level_Manager";
		public string activatePrefabInScene = "LEVEL_MANAGER"; //to set TILE SCREENSIZE TOOL etc. to avtiv which will cleary create in start in awake, this button must not
															   //deactiate them - just let them fade out, they will deactivate themselfs
		public bool activateTextTool;

		public ButtonStart()
		{ 
		
		}

		public void ButtonAction(Vector3 touchPos) 
		{
			UnityEngine.PlayerPrefs.SetInt ("HomeButtonPressedInGame", 0);
			LevelManager.SetReturnedFromGame (false);

			if (forceLoadScene == true) {
				SceneManager.LoadScene (sceneName);
				return;
			}

			bool beenActivated = false;

			// FindObjectsOfTypeAll also returns inactive objects, which GameObject.Find would
			// miss. The targets here are expected to be inactive.
			GameObject[] allGameObject = Resources.FindObjectsOfTypeAll<GameObject> ();

			foreach (GameObject go in allGameObject) {

				// With the default prefix, the names matched are LEVEL_MANAGER_LANDSCAPE,
				// LEVEL_MANAGER_PORTRAIT and LEVEL_MANAGER_TOOL. Every match is activated, not
				// just the first.
				if (activatePrefabInScene + "_LANDSCAPE" == go.name
				    || activatePrefabInScene + "_PORTRAIT" == go.name
				    || activatePrefabInScene + "_TOOL" == go.name) {
					go.SetActive (true);
					beenActivated = true; 
				}
			}

			if (beenActivated == true) {
				// This hides the whole menu group and needs the button to have a parent.
				gameObject.transform.parent.gameObject.SetActive (false);
			} else {
				SceneManager.LoadScene (sceneName);
			}
				
		}

		void LateUpdate()
		{
			if (activateTextTool == true && gameObject.activeSelf == true) 
			{
				if (false == TextTool.instance.enabled)
				{
					TextTool.instance.enabled = true;
					TextTool.instance.showTextInOptions = true;
				}
				TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
				TextTool.instance.fontSizes.Add (TextTool.instance.fontSize);
				TextTool.instance.colors.Add (TextTool.instance.color);
				TextTool.instance.labels.Add ("Start");
				TextTool.instance.positions.Add (new Vector2 (transform.position.x, transform.position.y));
			}
		}
	}
}
