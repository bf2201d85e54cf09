// Stands in for UnityEngine.Object: names, the "destroyed object == null" rule, Destroy, Instantiate and the Find queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		private static int nextId;
		private int instanceId;
		private string objectName = "";
		internal bool destroyed;

		/// <summary>
		/// The object's name (a component shares its GameObject's name).
		/// </summary>
		public string name
		{
			get { return this is Component component && component.gameObject is GameObject owner ? owner.name : objectName; }
			set
			{
				if(this is Component component && component.gameObject is GameObject owner)
					owner.name = value;
				else
					objectName = value;
			}
		}

		public int GetInstanceID()
		{
			if(instanceId == 0)
				instanceId = ++nextId;
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if(aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Destroys the object at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>
		/// Destroys the object after t seconds of scaled time (at the end of that frame).
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if(obj)
				Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
			if(gameObject != null)
				gameObject.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		/// <summary>
		/// Clones the original (a whole hierarchy for a GameObject or a component); see the contract.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, clone =>
			{
				clone.transform.SetParent(parent, false);
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			});
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>
		/// Live, active GameObjects and enabled-or-not components on them, of the type (assets are not found).
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach(GameObject gameObject in Engine.AllObjects())
			{
				if(!gameObject.activeInHierarchy)
					continue;
				if(type.IsInstanceOfType(gameObject))
					found.Add(gameObject);
				foreach(Component component in gameObject.components)
					if(type.IsInstanceOfType(component) && component)
						found.Add(component);
			}
			return found.ToArray();
		}
	}
}
