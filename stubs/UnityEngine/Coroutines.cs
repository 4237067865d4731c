// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal Func<bool> waiting;
		internal int yieldFrame;
		internal bool finished;
		internal string methodName;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	// Done once its scene has loaded.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		// A scene load set to false stays held, loaded in the background, until this is set again.
		public bool allowSceneActivation { get; set; } = true;
	}

	static class Coroutines
	{
		static List<Coroutine> running = new List<Coroutine>();

		internal static void Reset() { running = new List<Coroutine>(); }

		// The routine runs at once up to its first yield, as in Unity.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner).ToList()) Finish(c);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner && c.methodName == methodName).ToList()) Finish(c);
		}

		// After Update: every coroutine whose wait is over goes on to its next yield.
		internal static void Resume()
		{
			foreach (Coroutine c in running.ToList())
			{
				// A yield waits at least until the next frame.
				if (c.finished || c.yieldFrame >= Time.frameCount) continue;
				if (c.waiting != null && !c.waiting()) continue;
				Advance(c);
			}
		}

		static void Advance(Coroutine c)
		{
			if (c.owner.destroyed)
			{
				Finish(c);
				return;
			}
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.finished) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			c.waiting = null;
			c.yieldFrame = Time.frameCount;
			if (y is WaitForSeconds w)
			{
				float until = Time.time + w.seconds;
				c.waiting = () => Time.time >= until;
			}
			else if (y is WWW www) c.waiting = () => www.isDone;
		}

		static void Finish(Coroutine c)
		{
			c.finished = true;
			running.Remove(c);
		}
	}
}
