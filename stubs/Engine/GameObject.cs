// Stands in for UnityEngine.GameObject: components, activation, tags and the Find queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// An object in a scene (or a prefab asset): a Transform and other components. Plainly, every object's
	/// Transform is a RectTransform, so UI code finds one wherever the host put the object.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		private bool active = true;
		private string tagName = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			this.components.Add(new RectTransform { owner = this });
			Engine.ObjectCreated(this);
			if(components != null)
				foreach(Type type in components)
					AddComponent(type);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return tagName; }
			set { tagName = value; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Activates or deactivates the object, sending Awake/OnEnable or OnDisable down the hierarchy.
		/// </summary>
		public void SetActive(bool value)
		{
			if(active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds a component, after the ones its [RequireComponent] attributes ask for.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach(RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach(Type required in new[] { require.m_Type0, require.m_Type1 })
					if(required != null && GetComponent(required) == null)
						AddComponent(required);
			if(typeof(Transform).IsAssignableFrom(type))
				return transform;
			var component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach(Component component in components)
				if(component is T found && !component.destroyed)
					return found;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach(Component component in components)
				if(type.IsInstanceOfType(component) && !component.destroyed)
					return component;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		/// <summary>
		/// Components of T on this object and its descendants, depth first; objects inactive in the hierarchy
		/// are skipped unless includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform node, bool includeInactive, List<T> found)
		{
			if(!includeInactive && !node.gameObject.activeInHierarchy)
				return;
			found.AddRange(node.gameObject.GetComponents<T>());
			foreach(Transform child in node.children)
				Collect(child, includeInactive, found);
		}

		public T GetComponentInParent<T>()
		{
			for(Transform node = transform; node != null; node = node.parent)
				if(node.gameObject.activeInHierarchy && node.gameObject.GetComponent<T>() is T found && found != null)
					return found;
			return default(T);
		}

		/// <summary>
		/// The first active live object of that name, or the one at that path ("Parent/Child", "/Root/Child").
		/// </summary>
		public static GameObject Find(string name)
		{
			if(!name.Contains("/"))
				return Engine.AllObjects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
			string[] parts = name.TrimStart('/').Split('/');
			foreach(GameObject root in Engine.AllObjects())
			{
				if(root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy)
					continue;
				Transform node = root.transform;
				for(int i = 1; i < parts.Length && node != null; i++)
					node = node.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
				if(node != null)
					return node.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.AllObjects().Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
		}
	}
}
