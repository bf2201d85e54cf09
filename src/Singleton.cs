using System;
using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance is the live one; else the one in the loaded scene; else a
/// copy of the prefab that T's [Prefab] names, loaded from Resources (kept across scene loads when
/// the attribute says persistent); else a new GameObject with T.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so it is never returned.
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			if (instance == null)
			{
				PrefabAttribute prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
				GameObject original = prefab != null ? Resources.Load<GameObject>(prefab.Name) : null;
				if (original != null)
				{
					// Awake of the copy may already have found it through FindObjectOfType.
					T created = Instantiate(original).GetComponent<T>();
					if (instance == null)
					{
						instance = created;
					}
					if (prefab.Persistent)
					{
						DontDestroyOnLoad(instance.gameObject);
					}
				}
				else
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Forgets the instance, so the next call finds or creates another.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (ReferenceEquals(instance, this))
		{
			instance = null;
		}
	}
}
