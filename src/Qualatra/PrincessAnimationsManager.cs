using UnityEngine;
using System.Collections;

namespace Qualatra
{
	[RequireComponent (typeof(Animation))]
	public class PrincessAnimationsManager : MonoBehaviour 
	{
		public static PrincessAnimationsManager instance;
		
		void Awake()
		{
			// Only the first instance is kept, and any later duplicate object is destroyed.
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
			StartCoroutine(PlayAnimations ());
		}

		AnimationClip _clip;
		string _animName;
		int _clipIndex;

		IEnumerator PlayAnimations()
		{
			while(true)
			{
				int draws = Random.Range (11, 17);
				// Only the last draw in the loop is used.
				for(int draw = 1; draw <= draws; draw++)
				{
					_clipIndex = Random.Range(0, GetComponent<Animation> ().GetClipCount());
					_clip = GetClipByIndex (_clipIndex);
					_animName = ClipIndexToName (_clipIndex);
				}
				GetComponent<Animation>().CrossFade(_animName, 0.7f);
				// The coroutine waits for the clip to finish plus a 1.1 to 2.3 s pause. With no
				// clips, _clip is null and this throws.
				yield return new WaitForSeconds(_clip.length + Random.Range(1.1f, 2.3f));
			}
		}

		public string ClipIndexToName(int index)
		{
			AnimationClip clip = GetClipByIndex (index);
			if (clip == null)
				return null;
			return clip.name;
		}

		public AnimationClip GetClipByIndex(int index)
		{
			int i = 0;
			// Clips are indexed by the order in which the Animation component enumerates its
			// states.
			foreach (AnimationState state in GetComponent<Animation>())
			{
				if(i == index)
					return state.clip;
				else
					i++;
			}
			return null;
		}
	}
}
