// Stands in for Unity UI (uGUI): UnityEvent (and the editor's UnityEventTools that wire it), the UI base classes,
// Image, Text, Button, Toggle, and Canvas and CanvasGroup from UnityEngine. Nothing is drawn; the components keep
// the values the scripts set and read.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Base of the events: first the persistent calls that a scene or prefab holds (wired by the editor's
	/// UnityEventTools; cloned with their object, the targets re-pointed at the copies), then the listeners
	/// added at run time, which are not serialized (Button and Toggle drop them when cloned).
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// A target's method with the arguments set in the editor (null: the event's own argument).
		/// </summary>
		[Serializable]
		private class PersistentCall
		{
			public UnityEngine.Object target;
			public MethodInfo method;
			public object[] arguments;
		}

		private List<PersistentCall> persistentCalls = new List<PersistentCall>();

		protected List<Delegate> listeners = new List<Delegate>();

		/// <summary>
		/// Removes the listeners added at run time; the persistent calls stay.
		/// </summary>
		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		internal void AddPersistentListener(Delegate call, object[] arguments)
		{
			persistentCalls.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, method = call.Method, arguments = arguments });
		}

		/// <summary>
		/// What a click reaches, for the host: each persistent call's target, method and set arguments (null:
		/// the event's own), then each run-time listener's target and method.
		/// </summary>
		public IEnumerable<(object target, MethodInfo method, object[] arguments)> Calls()
		{
			foreach(PersistentCall call in persistentCalls)
				yield return (call.target, call.method, call.arguments);
			foreach(Delegate listener in listeners)
				yield return (listener.Target, listener.Method, null);
		}

		/// <summary>
		/// Runs the persistent calls whose target still exists, then the run-time listeners.
		/// </summary>
		protected void Invoke(object[] eventArguments)
		{
			foreach(PersistentCall call in persistentCalls.ToArray())
				if(call.target != null)
					call.method.Invoke(call.target, call.arguments ?? eventArguments);
			foreach(Delegate listener in listeners.ToArray())
				listener.DynamicInvoke(eventArguments);
		}
	}

	/// <summary>
	/// An event without arguments.
	/// </summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			Invoke(new object[0]);
		}
	}

	/// <summary>
	/// An event with one argument.
	/// </summary>
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0)
		{
			Invoke(new object[] { arg0 });
		}
	}
}

namespace UnityEditor.Events
{
	/// <summary>
	/// The editor's wiring of an event in a scene or prefab, done here by the host's builders: a call to a
	/// method of an object with a set argument, or with the event's own.
	/// </summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
		{
			unityEvent.AddPersistentListener(call, new object[0]);
		}

		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
		{
			unityEvent.AddPersistentListener(call, null);
		}

		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
		{
			unityEvent.AddPersistentListener(call, new object[] { argument });
		}

		public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument)
		{
			unityEvent.AddPersistentListener(call, new object[] { argument });
		}

		public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object
		{
			unityEvent.AddPersistentListener(call, new object[] { argument });
		}
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Base of the UI components.
	/// </summary>
	public class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element with a color (white by default).
	/// </summary>
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// A sprite, with the fill amount clamped to 0..1.
	/// </summary>
	public class Image : Graphic
	{
		private float fill = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}

	/// <summary>
	/// A control that can be made non-interactable.
	/// </summary>
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	/// <summary>
	/// A button; the host's or a test's click invokes onClick.
	/// </summary>
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		internal override void OnCloned()
		{
			onClick.RemoveAllListeners();
		}
	}

	/// <summary>
	/// A toggle; onValueChanged runs only when isOn changes.
	/// </summary>
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool on;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get { return on; }
			set
			{
				if(on == value)
					return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}

		internal override void OnCloned()
		{
			onValueChanged.RemoveAllListeners();
		}
	}
}

namespace UnityEngine
{
	public enum TextAnchor
	{
		LowerCenter
	}

	/// <summary>
	/// The root of a UI; it draws nothing.
	/// </summary>
	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }

		/// <summary>
		/// Layouts are not computed, so there is nothing to bring up to date.
		/// </summary>
		public static void ForceUpdateCanvases()
		{
		}
	}

	/// <summary>
	/// Alpha and input settings for a group of UI elements.
	/// </summary>
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool interactable { get; set; } = true;

		public bool blocksRaycasts { get; set; } = true;
	}
}
