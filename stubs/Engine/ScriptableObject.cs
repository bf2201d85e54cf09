// Stands in for UnityEngine.ScriptableObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A data asset. No messages are sent to it.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = "";
			return instance;
		}
	}
}
