// Stand-in for the Unity engine: legacy Animation with its clips and states. Nothing moves; each
// playing state keeps its clock and stops at the end of its clip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	// Copied with its Animation by Instantiate.
	[Serializable]
	public sealed class AnimationState
	{
		internal float time;
		internal bool enabled;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		// The clip that Play() plays.
		public AnimationClip clip { get; set; }

		public void AddClip(AnimationClip animationClip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = animationClip });
		}

		public int GetClipCount() { return states.Count; }

		// Null for a name without a clip, as in Unity.
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (!states.Any(s => s.name == clip.name)) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = states.FirstOrDefault(s => s.name == animation);
			if (state == null) return false;
			Stop();
			state.time = 0f;
			state.enabled = true;
			return true;
		}

		// Blends are not drawn, so a cross-fade ends where a play does.
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in states) s.enabled = false;
		}

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		internal override void EngineUpdate()
		{
			foreach (AnimationState s in states.Where(s => s.enabled))
			{
				s.time += Time.deltaTime;
				if (s.time >= s.clip.length) s.enabled = false;
			}
		}
	}
}
