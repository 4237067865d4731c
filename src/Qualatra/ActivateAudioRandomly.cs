/*
 * Switches the attached AudioSource off and back on at random intervals, but only while the
 * "SoundsActive" preference is 1, which is also the default when it is unset. A coroutine started
 * in Awake loops forever: it disables the source, pauses 0.1 seconds, applies the preference, then
 * waits.
 */
using System.Collections;
using UnityEngine;

namespace Qualatra
{
    [RequireComponent(typeof(AudioSource))]
	public class ActivateAudioRandomly : MonoBehaviour
	{
        public float minSeconds = 7.0f;
        public float maxSeconds = 17.0f;

        void Awake()
        {
            StartCoroutine(RandomlySetAudio());
        }

        IEnumerator RandomlySetAudio()
        {
            while (true)
            {
                GetComponent<AudioSource>().enabled = false;

                yield return new WaitForSeconds(0.1f);

                if (PlayerPrefs.GetInt("SoundsActive", 1) == 1)
                {
                    if (!GetComponent<AudioSource>().enabled)
                    {
                        GetComponent<AudioSource>().enabled = true;
                    }
                }
                else if (GetComponent<AudioSource>().enabled)
                {
                    GetComponent<AudioSource>().enabled = false;
                }

                // The wait is uniform between minSeconds and maxSeconds; with the defaults 7 and
                // 17, a Random.value of 0.3 gives 10 seconds.
                yield return new WaitForSeconds(
                    minSeconds +
                    Random.value * (maxSeconds - minSeconds)); 
            }
        }
    }
}
