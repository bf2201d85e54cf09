using UnityEngine;

namespace IberianIdentity
{
	/// <summary>
	/// Base of the identity layer's services. Instance is the live one, else a new GameObject with T
	/// that is kept across scene loads.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				// A destroyed instance compares equal to null, so a new one replaces it.
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}
	}
}
