/*
 * Plays a random voice clip from soundsList in an endless coroutine, waiting the clip's length
 * plus up to 2.3 s between picks; a second instance destroys its own GameObject in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Qualatra
{
	[RequireComponent (typeof(AudioSource))]
	public class PrincessVoicesManager : MonoBehaviour 
	{
		public static PrincessVoicesManager instance;
		public List<AudioClip> soundsList;
		
		void Awake()
		{
			if( null != instance )
			{
				GameObject.DestroyImmediate( this.gameObject );
				return;
			}
			instance = this;
		}
		
		// Use this for initialization
		void Start () 
		{
			StartCoroutine(PlayVoices ());
		}

		AudioClip _audioClip;
		int _draws;

		IEnumerator PlayVoices()
		{
			while(true)
			{
				_draws = Random.Range (11, 17);
				for(int draw = 1; draw <= _draws; draw++)
				{
					_audioClip = soundsList[Random.Range(0, soundsList.Count)];
				}

				// A missing key defaults to 1, so voices play unless SoundsActive is set
				// otherwise; the wait still runs when muted.
				if(1 == PlayerPrefs.GetInt("SoundsActive", 1))
				{
					GetComponent<AudioSource>().PlayOneShot(_audioClip);
				}

				yield return new WaitForSeconds(_audioClip.length + Random.Range(0f, 2.3f));
			}
		}
	}
}
