/*
 * Each time the component is disabled, a random clip from clipList is loaded into the AudioSource
 * for the next time it plays.
 */
using System;
using UnityEngine;

namespace Qualatra
{
    [RequireComponent(typeof(AudioSource))]
    public class RandomAudioClip : MonoBehaviour
	{
        public AudioClip[] clipList;


        private void OnDisable()
        {
            GetComponent<AudioSource>().clip = clipList[UnityEngine.Random.Range(0, clipList.Length)];
        }
    }
}
