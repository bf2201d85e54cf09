// Stands in for UnityEngine.Component and UnityEngine.Behaviour.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A part attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner?.transform; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		/// <summary>
		/// Called by the engine loop once a frame on components of active objects (enabled behaviours only),
		/// after the scripts' Update and LateUpdate.
		/// </summary>
		internal virtual void EngineUpdate()
		{
		}

		/// <summary>
		/// Called by the engine loop once per fixed step, after the scripts' FixedUpdate.
		/// </summary>
		internal virtual void EngineFixedUpdate()
		{
		}

		/// <summary>
		/// Called on each new component after Instantiate copied its fields, before Awake.
		/// </summary>
		internal virtual void OnCloned()
		{
		}
	}

	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(isEnabled == value)
					return;
				isEnabled = value;
				if(this is MonoBehaviour behaviour)
					StandIn.Engine.EnabledChanged(behaviour);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && owner != null && owner.activeInHierarchy; }
		}
	}
}
