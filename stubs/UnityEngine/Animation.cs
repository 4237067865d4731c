// Stand-in for the Unity engine: legacy Animation with its clips and states. Nothing moves; each
// playing state keeps its clock and stops at the end of its clip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Loop = 2, Default = 0 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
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
		readonly List<string> queued = new List<string>();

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

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public bool isPlaying { get { return states.Any(s => s.enabled); } }

		public bool Play()
		{
			if (clip == null) return false;
			if (!states.Any(s => s.name == clip.name)) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) s.enabled = false;
			state.time = 0f;
			state.enabled = true;
			return true;
		}

		// Blends are not drawn, so a cross-fade ends where a play does.
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		// The clip plays once the playing ones have ended.
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			if (isPlaying) queued.Add(animation);
			else Play(animation);
			return state;
		}

		// Blends the clip in beside the playing ones.
		public void Blend(string animation)
		{
			AnimationState state = this[animation];
			if (state == null || state.enabled) return;
			state.time = 0f;
			state.enabled = true;
		}

		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states) s.enabled = false;
		}

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		internal override void EngineUpdate()
		{
			foreach (AnimationState s in states.Where(s => s.enabled))
			{
				s.time += Time.deltaTime;
				if (s.time >= s.clip.length && s.clip.wrapMode != WrapMode.Loop) s.enabled = false;
			}
			if (!isPlaying && queued.Count > 0)
			{
				string next = queued[0];
				queued.RemoveAt(0);
				Play(next);
			}
		}
	}
}
