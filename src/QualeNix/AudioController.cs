/*
 * Plays a list of delayed one-shot clips on the attached AudioSource when the scene starts. First
 * it removes the entries for a new record or unearned stars, using the static results in
 * LevelCompleted. Other scripts reach the list through the static instance, which Awake sets, and
 * can edit it until Init starts the coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace QualeNix
{	
	public class AudioController : MonoBehaviour
	{
		[System.Serializable]
		public class AudioSetting
		{
			public AudioClip audioClip;
			public float playAfterSeconds;
			public string key = string.Empty;
		}

		public static AudioController instance;
		public List<AudioSetting> audioController = new List<AudioSetting>();

		void Awake ()
		{
			instance = this;
		}

		void Start ()
		{
			Init ();
		}

		void Init ()
		{
			// Remove music of star collected - not collected
			if (!LevelCompleted.hasNewRecord) {
				// Each key removed here must exist in the list: GetIndexByKey returns -1 for a
				// missing key and RemoveAt(-1) throws.
				audioController.RemoveAt (GetIndexByKey ("New Record"));
			}
			
			// Checks run from the highest star down, so stars = 1 removes "Star 3" and "Star 2"
			// and keeps "Star 1".
			if (LevelCompleted.stars < 3) {
				audioController.RemoveAt (GetIndexByKey ("Star 3"));
			}
			if (LevelCompleted.stars < 2) {
				audioController.RemoveAt (GetIndexByKey ("Star 2"));
			}
			if (LevelCompleted.stars < 1) {
				audioController.RemoveAt (GetIndexByKey ("Star 1"));
			}
			
			// The default of 1 means sounds play when the preference was never saved.
			int soundActive = UnityEngine.PlayerPrefs.GetInt("SoundsActive", 1);
			if (soundActive == 0) {
				return;
			} else {
				foreach (AudioSetting audioSetting in audioController) {
					// All coroutines start together, so each delay counts from Init rather than
					// from the previous clip.
					StartCoroutine(SoundOut(audioSetting.audioClip, audioSetting.playAfterSeconds));
				}
				return;
			}
		}

		IEnumerator SoundOut(AudioClip myAudio, float playAfterSeconds)
		{
			yield return new WaitForSeconds(playAfterSeconds);
			GetComponent<AudioSource>().PlayOneShot(myAudio);
		}
		
		/// <summary>
		/// Returns the list position of the first entry whose key matches exactly, or -1 when none
		/// does.
		/// </summary>
		public int GetIndexByKey(string keyStr) {
			foreach(AudioSetting audioSetting in audioController) {
				if (audioSetting.key.Equals(keyStr)) {
					return audioController.IndexOf(audioSetting);
				}
			}

			return -1;
		}
	}
}
