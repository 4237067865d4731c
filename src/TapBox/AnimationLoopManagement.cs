using UnityEngine;
using System.Collections;


namespace TapBox
{
	public class AnimationLoopManagement : MonoBehaviour {

		private float Counter;
		private int LastStart = -1;
		public bool LightOn = false;
		public bool ParticleSystemOff = true;
		public int SecondsInterval = 20;
		public float LightMin = 4f;
		public float LightMax = 5f;

		// Update is called once per frame
		void Update () {

			// The counter advances 10 units per second. With an interval of 20, tempTime is 0 for
			// 0.1 s every 2 s; Play and the light coroutine start on the first of those frames only.
			Counter = Counter + 10f * Time.deltaTime;
			int tempTime = ((int)Counter) % SecondsInterval;
			if (tempTime == 0 && (int)Counter != LastStart) {
				LastStart = (int)Counter;
				if (ParticleSystemOff == false) {
					GetComponent<ParticleSystem> ().Play ();
					GetComponent<ParticleSystem> ().loop = true;
					GetComponent<Animation> ().Play ();
				}
			
				if (LightOn == true) {
					StartCoroutine (LightOnOff ());
				}
			

			}
			else if (tempTime == SecondsInterval - 1) {
				if (ParticleSystemOff == false) {
					GetComponent<ParticleSystem> ().Stop ();
					GetComponent<Animation> ().Stop ();
				}
		
			}
		}

		/// <summary>
		/// Flickers the light range three times over 2.5 s and ends at LightMin.
		/// </summary>
		IEnumerator LightOnOff () {
		    
			
			GetComponent<Light>().range = LightMax;
			yield return new WaitForSeconds (0.5f);
			GetComponent<Light>().range = LightMin;
			yield return new WaitForSeconds (0.5f);
			GetComponent<Light>().range = LightMax;
			yield return new WaitForSeconds (0.5f);
			GetComponent<Light>().range = LightMin;
			yield return new WaitForSeconds (0.5f);
			GetComponent<Light>().range = LightMax;
			yield return new WaitForSeconds (0.5f);
			GetComponent<Light>().range = LightMin;
			


		}
	}
}
