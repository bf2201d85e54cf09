// Stands in for the Stans Assets game-services plug-in (SA.Common.Pattern.Singleton, UM_GameServiceManager):
// sign-in that a setting can refuse, achievements recorded, and a cloud save kept in a folder under
// persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace SA.Common.Pattern
{
	/// <summary>
	/// Instance is the live one, else one in the scene, else a new GameObject with T kept across scene loads.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if(instance == null)
					instance = FindObjectOfType<T>();
				if(instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}
	}
}

/// <summary>
/// Sign-in, achievements and the cloud save. Callbacks are answered at once.
/// </summary>
public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
	private readonly List<string> achievements = new List<string>();

	/// <summary>
	/// When set, Connect fails: the host's setting (--refuse-signin) or a test sets it.
	/// </summary>
	public static bool RefuseSignIn { get; set; }

	static UM_GameServiceManager()
	{
		Engine.OnReset(() => RefuseSignIn = false);
	}

	public bool IsConnected { get; private set; }

	/// <summary>
	/// The signed-in player's id, made once per data folder.
	/// </summary>
	public string PlayerId
	{
		get
		{
			string path = Path.Combine(CloudFolder, "player-id");
			if(!File.Exists(path))
				File.WriteAllText(path, "player-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			return File.ReadAllText(path);
		}
	}

	public IList<string> UnlockedAchievements
	{
		get { return achievements.AsReadOnly(); }
	}

	private static string CloudFolder
	{
		get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cloud")).FullName; }
	}

	public void Connect(Action<bool, string> done)
	{
		IsConnected = !RefuseSignIn;
		Debug.Log(IsConnected ? "Game services: signed in as " + PlayerId : "Game services: sign-in was refused");
		done(IsConnected, IsConnected ? null : "Sign-in was refused");
	}

	public void Disconnect()
	{
		IsConnected = false;
	}

	public void SaveToCloud(string name, byte[] data, Action<bool, string> done)
	{
		if(!IsConnected)
		{
			done(false, "Not signed in");
			return;
		}
		File.WriteAllBytes(Path.Combine(CloudFolder, name), data);
		done(true, null);
	}

	/// <summary>
	/// done(true, data, null); data is null when there is no such save.
	/// </summary>
	public void LoadFromCloud(string name, Action<bool, byte[], string> done)
	{
		if(!IsConnected)
		{
			done(false, null, "Not signed in");
			return;
		}
		string path = Path.Combine(CloudFolder, name);
		done(true, File.Exists(path) ? File.ReadAllBytes(path) : null, null);
	}

	/// <summary>
	/// Recorded (and logged) only when signed in.
	/// </summary>
	public void UnlockAchievement(string id)
	{
		if(!IsConnected || achievements.Contains(id))
			return;
		achievements.Add(id);
		Debug.Log("Achievement unlocked: " + id);
	}
}
