/*
 * On the first tap or mouse press, plays an optional click sound and starts an asynchronous load
 * of a scene named from the current scene's prefix; loadscene stops repeat loads.
 */
using UnityEngine;
using System.Collections;

namespace TapBox
{
	public class Click : MonoBehaviour
	{
		bool loadscene = false;
		public AudioClip oneClickSound;

		void Update ()
		{
			// && binds tighter than ||, so a held mouse button alone triggers this, until a load
			// has started.
			if (loadscene == false && (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButton(0))) {
				int soundActive = PlayerPrefs.GetInt("SoundsActive", 1);
				if (soundActive == 1 && oneClickSound != null) {
					StartCoroutine(PlayClickSound(oneClickSound, 0f));
				}
				
				// The scene name must contain "_", or Substring throws. For example
				// "TapBox_HowToPlay" loads "TapBox_InApp_Game", and any other scene with the
				// "TapBox" prefix loads "TapBox_InApp_Entry_Page".
				if(Application.loadedLevelName.Contains("HowToPlay")) {
					string tagNameHowToPlay = Application.loadedLevelName;
					int headerIndexHowToPlay = tagNameHowToPlay.IndexOf("_");
					string categoryHowToPlay = tagNameHowToPlay.Substring(0, headerIndexHowToPlay);
					Application.LoadLevelAsync(categoryHowToPlay + "_InApp_Game");
					loadscene = true;
				} else if(loadscene == false) {
					string tagName = Application.loadedLevelName;
					int headerIndex = tagName.IndexOf("_");
					string category = tagName.Substring(0,headerIndex);
					Application.LoadLevelAsync(category + "_InApp_Entry_Page");
					loadscene = true;
				}
			}	
		}
		
		/// <summary>
		/// Needs an AudioSource on the same object to play the clip.
		/// </summary>
		IEnumerator PlayClickSound(AudioClip myAudio, float playAfterSeconds)
		{
			yield return new WaitForSeconds(playAfterSeconds);
			GetComponent<AudioSource>().PlayOneShot(myAudio);
		}
	}
}
