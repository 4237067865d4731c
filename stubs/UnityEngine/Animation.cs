// Stand-in for the Unity engine: legacy Animation with its clips and states. Nothing moves; each
// state keeps its clock, so that playing, queueing and stopping behave as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal bool queued;

		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name && !s.queued); } }

		public bool isPlaying { get { return states.Any(s => s.enabled); } }

		public void AddClip(AnimationClip animationClip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = animationClip, wrapMode = animationClip.wrapMode });
		}

		public AnimationClip GetClip(string name) { return this[name]?.clip; }

		public int GetClipCount() { return states.Count(s => !s.queued); }

		public bool IsPlaying(string name) { return states.Any(s => s.name == name && s.enabled); }

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			Stop();
			state.time = 0f;
			state.enabled = true;
			return true;
		}

		// Blends are not drawn, so a cross-fade ends where a play does.
		public void CrossFade(string animation) { Play(animation); }

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		// The clip starts once everything now playing has ended.
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			if (!isPlaying)
			{
				Play(animation);
				return state;
			}
			var copy = new AnimationState { name = state.name, clip = state.clip, wrapMode = state.wrapMode, queued = true };
			states.Add(copy);
			return copy;
		}

		public void Blend(string animation)
		{
			AnimationState state = this[animation];
			if (state != null && !state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
		}

		public void Stop()
		{
			states.RemoveAll(s => s.queued);
			foreach (AnimationState s in states) s.enabled = false;
		}

		public IEnumerator GetEnumerator() { return states.Where(s => !s.queued).ToList().GetEnumerator(); }

		internal override void OnEngineEnable()
		{
			if (playAutomatically && clip != null) Play();
		}

		internal override void EngineUpdate()
		{
			foreach (AnimationState s in states.Where(s => s.enabled).ToList())
			{
				s.time += Time.deltaTime;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (s.time >= s.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever)
					s.enabled = false;
			}
			if (isPlaying) return;
			AnimationState next = states.FirstOrDefault(s => s.queued);
			if (next == null) return;
			states.RemoveAll(s => s.queued && s.name == next.name && s != next);
			states.RemoveAll(s => !s.queued && s.name == next.name);
			next.queued = false;
			next.time = 0f;
			next.enabled = true;
		}
	}
}
