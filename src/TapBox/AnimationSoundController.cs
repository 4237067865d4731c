using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TapBox
{
	/// <summary>
	/// ButtonActionStart starts one coroutine per listed sound and animation. Each waits its own
	/// playAfterSeconds, and all run side by side.
	/// </summary>
	public class AnimationSoundController : MonoBehaviour {
		
		[System.Serializable]
		public class audioSetting {
			public AudioClip audioClip;
			public float playAfterSeconds;
		}
		[System.Serializable]
		public class animationSetting {
			public AnimationClip animation;
			public float playAfterSeconds;
		}
		
		//If you want to have more than one audio file to be played you can use this list
		public List<audioSetting> audioController = new List<audioSetting>();
		//If you want to have more than one animation be played you can use this list
		public List<animationSetting> animationController = new List<animationSetting>();
		
		IEnumerator SoundOut(AudioClip myAudio, float playAfterSeconds) {
			yield return new WaitForSeconds (playAfterSeconds);
			// PlayOneShot lets delayed clips overlap on the same AudioSource.
			GetComponent<AudioSource>().PlayOneShot(myAudio);
		}
		IEnumerator AnimationOut(AnimationClip myAnimation, float playAfterSeconds) {
			yield return new WaitForSeconds (playAfterSeconds);
			// A zero fade switches at once. The clip must be on the Animation component under this
			// name.
			GetComponent<Animation>().CrossFade(myAnimation.name, 0.0f);
		}
		void ButtonActionStart() {
			// This is read once per call. Any value other than 1 skips every sound, but animations
			// still play.
			int soundsActive = PlayerPrefs.GetInt ("SoundsActive", 1);
			foreach(audioSetting _audioController in audioController){
				if(soundsActive == 1){
					StartCoroutine(SoundOut(_audioController.audioClip,_audioController.playAfterSeconds));
				}
			}
			foreach(animationSetting _animationController in animationController){
				StartCoroutine(AnimationOut(_animationController.animation,_animationController.playAfterSeconds));
			}
		}
		IEnumerator WaitMe(float waitingSeconds){
			yield return new WaitForSeconds (waitingSeconds);
		}
	}
}
