// Stands in for UnityEngine.ScriptableObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A data asset. Its only message is Awake, when a bundle loads it.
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
