// Stands in for Unity UI (uGUI): UnityEvent, the UI base classes, Image, Text, Button, Toggle, and Canvas and
// CanvasGroup from UnityEngine. Nothing is drawn; the components keep the values the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Base of the events. (Button and Toggle drop their listeners when cloned: listeners added at run time
	/// are not serialized in Unity.)
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
	}

	/// <summary>
	/// An event without arguments; listeners run in the order they were added.
	/// </summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach(UnityAction call in listeners.ToArray())
				call();
		}
	}

	/// <summary>
	/// An event with one argument.
	/// </summary>
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach(UnityAction<T0> call in listeners.ToArray())
				call(arg0);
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

	public class MaskableGraphic : Graphic
	{
	}

	/// <summary>
	/// A sprite, with the fill amount clamped to 0..1.
	/// </summary>
	public class Image : MaskableGraphic
	{
		private float fill = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : MaskableGraphic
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
			onClick = new ButtonClickedEvent();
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
			onValueChanged = new ToggleEvent();
		}
	}
}

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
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
