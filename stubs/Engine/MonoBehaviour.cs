// Stands in for UnityEngine.MonoBehaviour: the script base class, its messages' state and its coroutines.
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// The base of scripts. The engine sends it Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
	/// OnDisable and OnDestroy by reflection.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enableSent;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine, null);
		}

		/// <summary>
		/// Starts the coroutine method of that name (private too) on this behaviour.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			for(System.Type type = GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if(method != null)
					return Coroutines.Start(this, (IEnumerator)method.Invoke(this, null), methodName);
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Coroutines.Stop(this, c => c.routine == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutines.Stop(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Coroutines.Stop(this, c => true);
		}
	}
}
