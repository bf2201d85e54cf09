// Stands in for UnityEngine.Input (touches only) and UnityEngine.Touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A finger on the screen, in pixels from the bottom-left corner.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// The touches of this frame, from what the host fed in through Engine.Touch and Engine.Lift.
	/// </summary>
	public static class Input
	{
		private static readonly List<(int id, Vector2 position)> fingers = new List<(int, Vector2)>();
		private static readonly HashSet<int> lifted = new HashSet<int>();
		private static readonly Dictionary<int, Vector2> reported = new Dictionary<int, Vector2>();
		private static Touch[] current = new Touch[0];

		public static Touch[] touches
		{
			get { return (Touch[])current.Clone(); }
		}

		public static int touchCount
		{
			get { return current.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return current[index];
		}

		internal static void Press(int fingerId, Vector2 position)
		{
			int index = fingers.FindIndex(f => f.id == fingerId);
			if(index < 0)
				fingers.Add((fingerId, position));
			else
				fingers[index] = (fingerId, position);
			lifted.Remove(fingerId);
		}

		internal static void Release(int fingerId)
		{
			if(fingers.Any(f => f.id == fingerId))
				lifted.Add(fingerId);
		}

		/// <summary>
		/// At the start of a frame: new fingers begin, moved ones move, lifted ones end (a finger put down and
		/// lifted between two frames begins on one and ends on the next).
		/// </summary>
		internal static void Update()
		{
			var frame = new List<Touch>();
			foreach(var (id, position) in fingers.ToArray())
			{
				var touch = new Touch { fingerId = id, position = position };
				if(!reported.TryGetValue(id, out Vector2 last))
				{
					touch.phase = TouchPhase.Began;
					reported[id] = position;
				}
				else
				{
					touch.phase = lifted.Contains(id) ? TouchPhase.Ended : position != last ? TouchPhase.Moved : TouchPhase.Stationary;
					reported[id] = position;
					if(touch.phase == TouchPhase.Ended)
					{
						fingers.RemoveAll(f => f.id == id);
						lifted.Remove(id);
						reported.Remove(id);
					}
				}
				frame.Add(touch);
			}
			current = frame.ToArray();
		}

		internal static void Reset()
		{
			fingers.Clear();
			lifted.Clear();
			reported.Clear();
			current = new Touch[0];
		}
	}
}
