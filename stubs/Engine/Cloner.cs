// The deep copy behind UnityEngine.Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
	/// <summary>
	/// Clones a GameObject hierarchy (or a plain object such as a ScriptableObject): every field of every
	/// component, references inside the clone re-pointed at the copies, arrays, lists and [Serializable]
	/// plain classes copied by value, other references shared.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// The clone, live unless made inside an AssetScope; place runs before Awake and OnEnable.
		/// </summary>
		internal static Object Instantiate(Object original, Action<GameObject> place)
		{
			if(original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if(source == null)
			{
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, original.GetType(), typeof(Object), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<(Component from, Component to)>();
			GameObject clone = Structure(source, map, pairs);
			clone.name = source.name + "(Clone)";
			foreach(var (from, to) in pairs)
			{
				if(from is Transform transform)
				{
					((Transform)to).CopyFrom(transform);
					continue;
				}
				CopyFields(from, to, from.GetType(), StopAt(from), map);
				if(from is Behaviour behaviour)
					((Behaviour)to).enabled = behaviour.enabled;
			}
			foreach(var (from, to) in pairs)
				to.OnCloned();
			place?.Invoke(clone);
			foreach(var (from, to) in pairs)
				if(to is MonoBehaviour behaviour)
					Engine.ComponentAdded(behaviour);
			if(original is Component component)
				return map.TryGetValue(component, out object same) ? (Object)same : null;
			return clone;
		}

		private static Type StopAt(Component component)
		{
			return component is MonoBehaviour ? typeof(MonoBehaviour) : component is Behaviour ? typeof(Behaviour) : typeof(Component);
		}

		/// <summary>
		/// New objects and blank components for the hierarchy, in the same order; messages wait.
		/// </summary>
		private static GameObject Structure(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var copy = new GameObject(source.name);
			copy.tag = source.tag;
			if(!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			foreach(Component component in source.components.Where(c => !c.destroyed))
			{
				Component target;
				if(component is Transform)
				{
					target = copy.transform;
				}
				else
				{
					target = (Component)(component.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null)
						?? RuntimeHelpers.GetUninitializedObject(component.GetType()));
					target.owner = copy;
					copy.components.Add(target);
				}
				map[component] = target;
				pairs.Add((component, target));
			}
			foreach(Transform child in source.transform.children)
			{
				GameObject childCopy = Structure(child.gameObject, map, pairs);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		private static void CopyFields(object from, object to, Type type, Type stop, Dictionary<object, object> map)
		{
			for(Type t = type; t != null && t != stop; t = t.BaseType)
			{
				// Every instance field is copied, private and unmarked ones too, unlike Unity,
				// which copies only serialized fields.
				foreach(FieldInfo field in t.GetFields(Fields))
				{
					object value = field.GetValue(from);
					if(value != null && !IsList(value.GetType()) && value.GetType().Namespace == "System.Collections.Generic")
						continue;
					field.SetValue(to, Copy(value, map));
				}
			}
		}

		private static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>
		/// A field value as the clone holds it.
		/// </summary>
		private static object Copy(object value, Dictionary<object, object> map)
		{
			if(value == null || value is string || value.GetType().IsValueType || value is Delegate)
				return value;
			if(map.TryGetValue(value, out object mapped))
				return mapped;
			if(value is Object)
				return value;
			Type type = value.GetType();
			if(value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for(int i = 0; i < array.Length; i++)
					copy.SetValue(Copy(array.GetValue(i), map), i);
				return copy;
			}
			if(IsList(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach(object item in (IList)value)
					list.Add(Copy(item, map));
				return list;
			}
			if(type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				CopyFields(value, copy, type, typeof(object), map);
				return copy;
			}
			// A plain object that is not [Serializable] stays shared with the original, whereas
			// Unity, copying only what it serializes, leaves such a field at its initial value.
			return value;
		}
	}
}
