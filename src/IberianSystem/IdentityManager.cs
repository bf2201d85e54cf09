using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace IberianSystem
{
	/// <summary>
	/// Sign-in, saves and achievements in one of two modes. A guest is signed in at once under an id
	/// kept on the device and saves to a file under Application.persistentDataPath; an authenticated
	/// player signs in to the game services and saves to the cloud. Every request ends by raising one
	/// of its events.
	/// </summary>
	public class IdentityManager : IberianIdentity.Singleton<IdentityManager>, IIdentityLogin, IPersistentGame, IAchievements
	{
		private const string GuestSaveFile = "guest_save.xml";
		private const string GuestIdFile = "guest_id.txt";
		private const string CloudSaveName = "savedgame";

		private bool isGuest = true;
		private bool guestLoggedIn;

		public event Action OnLogInSuccess = delegate { };
		public event Action<string> OnLogInFail = delegate { };
		public event Action<LoginStatus> OnConnectionChange = delegate { };

		public event Action<object> OnGameLoadSuccess = delegate { };
		public event Action<string> OnGameLoadFail = delegate { };
		public event Action OnEmptyGameLoad = delegate { };
		public event Action OnGameSaveSuccess = delegate { };
		public event Action<string> OnGameSaveFail = delegate { };

		/// <summary>
		/// The cloud data when it was kept, or null when the current data was kept.
		/// </summary>
		public event Action<object> OnSwitchComplete = delegate { };
		public event Action<string> OnSwitchFail = delegate { };

		/// <summary>
		/// Worth of a save; on a switch the cloud save is kept only when it is worth more.
		/// </summary>
		public Func<object, float> calculateGameValue;

		public bool IsGuest { get { return isGuest; } }

		public string UserId { get { return isGuest ? GuestId() : Services.PlayerId; } }

		private static UM_GameServiceManager Services { get { return UM_GameServiceManager.Instance; } }

		private static string GuestSavePath { get { return Path.Combine(Application.persistentDataPath, GuestSaveFile); } }

		public void InitializeAsGuest()
		{
			isGuest = true;
		}

		public void InitializeAsAuthenticated()
		{
			isGuest = false;
		}

		public bool IsLoggedIn()
		{
			return isGuest ? guestLoggedIn : Services.IsConnected;
		}

		public void LogIn()
		{
			if (isGuest)
			{
				GuestId();
				guestLoggedIn = true;
				OnLogInSuccess();
				return;
			}
			Services.Connect((connected, message) =>
			{
				if (connected)
					OnLogInSuccess();
				else
					OnLogInFail(message);
			});
		}

		public void LogOut()
		{
			if (isGuest)
				guestLoggedIn = false;
			else
				Services.Disconnect();
			OnConnectionChange(LoginStatus.Disconnected);
		}

		public void Save<T>(T data)
		{
			byte[] bytes = IberianUtils.SerializeObject(data, typeof(T));
			if (isGuest)
			{
				try
				{
					File.WriteAllBytes(GuestSavePath, bytes);
				}
				catch (Exception e)
				{
					OnGameSaveFail(e.Message);
					return;
				}
				OnGameSaveSuccess();
				return;
			}
			Connected(message => OnGameSaveFail(message), () => Services.SaveToCloud(CloudSaveName, bytes, (saved, message) =>
			{
				if (saved)
					OnGameSaveSuccess();
				else
					OnGameSaveFail(message);
			}));
		}

		public void Load(Type gameType)
		{
			if (isGuest)
			{
				object data;
				try
				{
					data = ReadGuestSave(gameType);
				}
				catch (Exception e)
				{
					OnGameLoadFail(e.Message);
					return;
				}
				RaiseLoaded(data);
				return;
			}
			Connected(message => OnGameLoadFail(message), () => Services.LoadFromCloud(CloudSaveName, (loaded, bytes, message) =>
			{
				if (!loaded)
				{
					OnGameLoadFail(message);
					return;
				}
				object data;
				try
				{
					data = bytes == null ? null : IberianUtils.DeserializeObject(bytes, gameType);
				}
				catch (Exception e)
				{
					OnGameLoadFail(e.Message);
					return;
				}
				RaiseLoaded(data);
			}));
		}

		/// <summary>
		/// Signs a guest in to the game services and keeps the more valuable of the guest and cloud
		/// saves; the mode turns authenticated only on success.
		/// </summary>
		public void SwitchToAuthenticated(Type gameType)
		{
			StartCoroutine(Switch(gameType));
		}

		private IEnumerator Switch(Type gameType)
		{
			// The caller sets calculateGameValue right after asking, so the answer waits a frame.
			yield return null;
			Services.Connect((connected, message) =>
			{
				if (!connected)
				{
					OnSwitchFail(message);
					return;
				}
				Services.LoadFromCloud(CloudSaveName, (loaded, bytes, error) =>
				{
					if (!loaded)
					{
						OnSwitchFail(error);
						return;
					}
					object cloudData;
					object currentData;
					try
					{
						cloudData = bytes == null ? null : IberianUtils.DeserializeObject(bytes, gameType);
						currentData = ReadGuestSave(gameType);
					}
					catch (Exception e)
					{
						OnSwitchFail(e.Message);
						return;
					}
					isGuest = false;
					bool keepCloud = cloudData != null && (currentData == null || calculateGameValue(cloudData) > calculateGameValue(currentData));
					OnSwitchComplete(keepCloud ? cloudData : null);
				});
			});
		}

		public void ShowSavedGames()
		{
			Debug.Log("Saved games: " + (isGuest ? GuestSavePath : CloudSaveName));
		}

		/// <summary>
		/// Achievements reach the game services only while signed in there.
		/// </summary>
		public void UnlockAchievement(string achievementId)
		{
			if (!isGuest && Services.IsConnected)
				Services.UnlockAchievement(achievementId);
		}

		public void UpdateAchievementProgress(string achievementId, int steps, int totalSteps)
		{
			if (steps >= totalSteps)
				UnlockAchievement(achievementId);
		}

		public void ShowAchievements()
		{
			Debug.Log("Achievements: " + string.Join(", ", Services.UnlockedAchievements));
		}

		private void RaiseLoaded(object data)
		{
			if (data == null)
				OnEmptyGameLoad();
			else
				OnGameLoadSuccess(data);
		}

		/// <summary>
		/// The guest save, or null when there is none; throws when it can't be read.
		/// </summary>
		private static object ReadGuestSave(Type gameType)
		{
			if (!File.Exists(GuestSavePath))
				return null;
			return IberianUtils.DeserializeObject(File.ReadAllBytes(GuestSavePath), gameType);
		}

		/// <summary>
		/// Runs request once signed in to the game services, signing in first when needed.
		/// </summary>
		private static void Connected(Action<string> fail, Action request)
		{
			if (Services.IsConnected)
			{
				request();
				return;
			}
			Services.Connect((connected, message) =>
			{
				if (connected)
					request();
				else
					fail(message);
			});
		}

		/// <summary>
		/// The guest id, made once and kept in a file on the device.
		/// </summary>
		private static string GuestId()
		{
			string path = Path.Combine(Application.persistentDataPath, GuestIdFile);
			if (!File.Exists(path))
				File.WriteAllText(path, "guest-" + Guid.NewGuid().ToString("N"));
			return File.ReadAllText(path);
		}
	}
}
