// Stands in for UnityEngine.Resources: the assets the host registered under a path.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Loads what Engine.RegisterResource put under a path; null when missing or of another type.
	/// </summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// The asset if it is of the type (a component type finds the component of a registered GameObject).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Engine.Resource(path);
			if(asset is GameObject gameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return gameObject.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// A request that is done on the next frame.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { loaded = Load<T>(path), readyFrame = Engine.FrameCount + 1 };
		}
	}
}
