// Stands in for UnityEngine's coroutines: Coroutine, the yield instructions, AsyncOperation and ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine: a stack of enumerators and what the top one waits for.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal double resumeAt;
		internal int steppedFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A wait that lasts while keepWaiting is true.
	/// </summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float until;

		public WaitForSecondsRealtime(float time)
		{
			until = Time.unscaledTime + time;
		}

		public override bool keepWaiting
		{
			get { return Time.unscaledTime < until; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	/// <summary>
	/// An asynchronous request; a coroutine yielding it resumes once isDone.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool finished;

		public bool isDone
		{
			get { return IsDone(); }
		}

		/// <summary>
		/// Subclasses may decide when they are done; by default, when `finished` was set.
		/// </summary>
		internal virtual bool IsDone()
		{
			return finished;
		}
	}

	/// <summary>
	/// Resources.LoadAsync's request: done on the next frame.
	/// </summary>
	public class ResourceRequest : AsyncOperation
	{
		internal Object loaded;
		internal int readyFrame;

		public Object asset
		{
			get { return isDone ? loaded : null; }
		}

		internal override bool IsDone()
		{
			return Engine.FrameCount >= readyFrame;
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>
	/// Runs the coroutines of all behaviours.
	/// </summary>
	internal static class Coroutines
	{
		private static readonly List<Coroutine> running = new List<Coroutine>();

		internal static void Clear()
		{
			running.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if(routine == null)
				return null;
			if(!owner.gameObject.activeInHierarchy || owner.gameObject.isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutine.stack.Push(routine);
			running.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach(Coroutine coroutine in running.ToArray())
				if(coroutine.owner == (object)owner && match(coroutine))
					Finish(coroutine);
		}

		internal static void StopAll(GameObject gameObject)
		{
			foreach(Coroutine coroutine in running.ToArray())
				if(coroutine.owner.gameObject == (object)gameObject)
					Finish(coroutine);
		}

		private static void Finish(Coroutine coroutine)
		{
			coroutine.done = true;
			running.Remove(coroutine);
		}

		/// <summary>
		/// Resumes, after Update, the coroutines waiting for a frame, for seconds, for a custom instruction,
		/// an operation or another coroutine (not those that ran already this frame).
		/// </summary>
		internal static void ResumeAfterUpdate()
		{
			foreach(Coroutine coroutine in running.ToArray())
				if(!coroutine.done && coroutine.steppedFrame != Engine.FrameCount && Ready(coroutine))
					Step(coroutine);
		}

		internal static void ResumeAfterFixedUpdate()
		{
			foreach(Coroutine coroutine in running.ToArray())
				if(!coroutine.done && coroutine.waitingFor is WaitForFixedUpdate)
					Step(coroutine);
		}

		internal static void ResumeAtEndOfFrame()
		{
			foreach(Coroutine coroutine in running.ToArray())
				if(!coroutine.done && coroutine.waitingFor is WaitForEndOfFrame)
					Step(coroutine);
		}

		private static bool Ready(Coroutine coroutine)
		{
			switch(coroutine.waitingFor)
			{
				case null:
					return true;
				case WaitForSeconds _:
					return Time.scaledTime >= coroutine.resumeAt;
				case WaitForFixedUpdate _:
				case WaitForEndOfFrame _:
					return false;
				case AsyncOperation operation:
					return operation.isDone;
				case Coroutine other:
					return other.done;
				default:
					return true;
			}
		}

		/// <summary>
		/// Runs the coroutine to its next wait: nested enumerators (and custom instructions) run in place.
		/// </summary>
		private static void Step(Coroutine coroutine)
		{
			coroutine.steppedFrame = Engine.FrameCount;
			coroutine.waitingFor = null;
			while(!coroutine.done)
			{
				if(!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
				{
					Finish(coroutine);
					return;
				}
				IEnumerator top = coroutine.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch(Exception exception)
				{
					Engine.Write(exception.ToString());
					Finish(coroutine);
					return;
				}
				if(coroutine.done)
					return;
				if(top is CustomYieldInstruction)
				{
					if(more)
						return;
					coroutine.stack.Pop();
					continue;
				}
				if(!more)
				{
					coroutine.stack.Pop();
					if(coroutine.stack.Count == 0)
					{
						Finish(coroutine);
						return;
					}
					continue;
				}
				object current = top.Current;
				if(current is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				if(current is WaitForSeconds wait)
					coroutine.resumeAt = Time.scaledTime + wait.seconds;
				if(current is Coroutine other && other.done)
					continue;
				coroutine.waitingFor = current;
				return;
			}
		}
	}
}
