/*
 * Each time its object is enabled, waits timeBeforeDestruct seconds, then deactivates the object
 * when OnlyDeactivate is set, or else destroys it.
 */
using UnityEngine;
using System.Collections;

namespace TapBox
{
	public class BoxAutoDestruct : MonoBehaviour
	{
		public bool OnlyDeactivate = false;

		public float timeBeforeDestruct = 0.5f;



		void OnEnable () {
			StartCoroutine ("CheckIfAlive");
		}

		IEnumerator CheckIfAlive () {    

			while(true) {
				yield return new WaitForSeconds (timeBeforeDestruct);
				if (OnlyDeactivate == true) {
					gameObject.SetActive (false);

				} else {
					Destroy (gameObject);
				}

				break;

			}
		}

	}
}
