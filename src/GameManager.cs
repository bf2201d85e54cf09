/*
 * Persistent manager that holds the saved game data, shared assets and the training table, and
 * starts two endless coroutines in Awake: one polls the screen each second and raises events when
 * the aspect ratio or orientation changes, the other counts down the energy refill and saves every
 * fifteen passes. Most members go through GameManager.Instance rather than this. SaveGame stamps
 * the current UTC time in milliseconds before saving, and StartTimeTracking later measures from
 * that stamp to grant energy earned while the game was closed.
 */
using System;
using System.Collections;
using System.IO;

using IberianIdentity;
using IberianSystem;
using Extensions.System;
using UnityEngine;
using SA.Common.Pattern;

[PrefabAttribute("Managers/GameManager", true)]
public sealed class GameManager : Singleton<GameManager>
{
	#region Private Members

	/// <summary>
	/// Created on the first read of SavedData, so that property never returns null.
	/// </summary>
	private SavedData persistentData;

	public System.Type initialMenu;

	private float currentAspectRatio;
	private ScreenOrientation currentOrientation;

	#endregion

	#region Public Members

	public GameObject hitEffect;
	public GameObject hitSound;

	public string[] engChampionshipNames;
	public string[] espChampionshipNames;

	#endregion

	#region Events

	public event Action<float> OnScreenAspectRatioChanged = (float a) => { };
	public event Action<ScreenOrientation> OnScreenOrientationChanged = (ScreenOrientation a) => { };
	public event Action OnEnergyRefill = () => { };

    #endregion

    #region Public Fields

    public GameObject[] numbers = new GameObject[10];
    public bool nextFight = false;
	/// <summary>
	/// Per-level costs rising by 25; the experience methods add them in order, so level n needs 25
	/// * n * (n + 1) / 2 in total, e.g. 75 for level 2.
	/// </summary>
	public int[] trainingExpirienceTable = new int[] { 0, 25, 50, 75, 100, 125, 150, 175, 200, 225, 250, 275, 300, 325, 350, 375, 400, 425, 450, 475, 500, 525, 550, 575, 600, 625, 650, 675, 700, 725, 750 };

	public Sprite[] glovesIcons = new Sprite[12];
	public Sprite[] pantsIcons = new Sprite[12];

	public Texture[] glovesTextures = new Texture[12];
	public Texture[] pantsTextures = new Texture[12];

	#endregion

	#region Private Fields

	private System.Collections.Generic.Dictionary<Type, MonoBehaviour> managerMap = new System.Collections.Generic.Dictionary<Type, MonoBehaviour>();

	#endregion

	#region Public Properties

	/// <summary>
	/// Datos persistentes guardados en la clase <see cref="IberianSystem.IdentityManager"/>.
	/// </summary>
	public SavedData SavedData { get { return GameManager.Instance.persistentData == null ? GameManager.Instance.persistentData = new SavedData() : GameManager.Instance.persistentData; } set { GameManager.Instance.persistentData = value; } }

	#endregion

	#region MonoBehaviour Methods

	/// <summary>
	/// DontDestroyOnLoad keeps this object, and with it both endless coroutines, alive across scene
	/// loads.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(this);

		GameManager.Instance.StartCoroutine(GameManager.Instance.CheckForScreenChanges());
		GameManager.Instance.StartCoroutine(GameManager.Instance.EnergyRefillCountDown());
	}

	#endregion

	#region Utility Methods

	/// <summary>
	/// Only objects tagged sound that are active at call time are changed; the game is then saved.
	/// </summary>
	public void TurnSound(bool value)
	{
		GameObject[] soundObjects = GameObject.FindGameObjectsWithTag("sound");
		foreach(GameObject soundObject in soundObjects)
		{
			soundObject.GetComponent<AudioSource>().mute = !value;
		}
		SaveGame();
	}

	public void TurnMusic(bool value)
	{
		GameObject[] musicObjects = GameObject.FindGameObjectsWithTag("music");
		foreach(GameObject musicObject in musicObjects)
		{
			musicObject.GetComponent<AudioSource>().mute = !value;
			if(value)
				musicObject.GetComponent<AudioSource>().Play();
		}
		SaveGame();
	}
	#endregion

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Obtiene un <see cref="UnityEngine.MonoBehaviour"/> determinado de la escena.
	/// </summary>
	/// <typeparam name="T">Tipo del MonoBehaviour</typeparam>
	/// <returns>Devuelve un <see cref="UnityEngine.MonoBehaviour"/> o <c>null</c> si no existe</returns>
	public static T Get<T>() where T : MonoBehaviour
	{
		// A found component is cached by type; a miss is not cached, so later calls search the
		// children again.
		if(GameManager.Instance.managerMap.ContainsKey(typeof(T)))
			return (T)GameManager.Instance.managerMap[typeof(T)];

		T manager = GameManager.Instance.GetComponentInChildren<T>();

		if(manager != null)
		{
			GameManager.Instance.managerMap.Add(typeof(T), manager);
			return manager;
		}

		return null;
	}

	/// <summary>
	/// Toma una captura de pantalla y la guarda en la carpeta de imágenes del usuario.
	/// </summary>
	public void TakeScreenshot()
	{
		GameManager.Instance.StartCoroutine(GameManager.Instance.TakeScreenshotCoroutine());
	}

	/// <summary>
	/// Cierra la aplicación.
	/// </summary>
	public void ExitApplication()
	{
		Application.Quit();
	}
	public int ExpirienceToStats(int expirience)
	{
		int acumulatedExpirience = 0;

		// Zero or less is level 0. Otherwise the result is the index before the first running
		// total above the experience: 30 gives totals 0, 25, 75, and 75 at index 2 is the first
		// over 30, so level 1.
		if(expirience > 0)
		{
			for(int i = 0; i < trainingExpirienceTable.Length; i++)
			{
				acumulatedExpirience += trainingExpirienceTable[i];
				if(acumulatedExpirience > expirience)
				{
					// Level 15 or higher (3000 experience and up) unlocks the achievement unless
					// achievements[0] is set; the level is returned either way.
					if(i - 1 >= 15)
						if(!GameManager.Instance.SavedData.achievements[0])
						{
							SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("achievement_iron_fist");
							SaveGame();
						}
					return i - 1;
				}
			}
		}
		else
		{
			return 0;
		}
		// Exp at or above the table's total of 11625 (sum of 25*i for i up to 30) ends the loop
		// and returns the top level.
		return trainingExpirienceTable.Length - 1;
	}

	public int ExpirienceToNextLevel(int expirience)
	{
		int acumulatedExpirience = 0;

		if(expirience > 0)
		{
			for(int i = 0; i < trainingExpirienceTable.Length; i++)
			{
				acumulatedExpirience += trainingExpirienceTable[i];
				if(acumulatedExpirience > expirience)
				{
					// Returns how far the experience sits past the start of its current level: 30
					// first passes at index 2, and 50 - (75 - 30) = 5, the part above the level-1
					// total of 25. Experience at or past the table's full total gives 0.
					return trainingExpirienceTable[i] - (acumulatedExpirience - expirience);
				}
			}
		}
		else
		{
			return 0;
		}
		return 0;
	}

	private IEnumerator CheckForScreenChanges()
	{
		yield return null;
		GameManager.Instance.currentAspectRatio = (float)Screen.width / Screen.height;
		GameManager.Instance.currentOrientation = Screen.orientation;

		while(true)
		{
			yield return new WaitForSeconds(1f);

			float ratio = (float)Screen.width / Screen.height;
			if(currentAspectRatio != ratio)
			{
				GameManager.Instance.currentAspectRatio = ratio;
				GameManager.Instance.OnScreenAspectRatioChanged(GameManager.Instance.currentAspectRatio);
			}

			if(GameManager.Instance.currentOrientation != Screen.orientation)
			{
				GameManager.Instance.currentOrientation = Screen.orientation;
				GameManager.Instance.OnScreenOrientationChanged(GameManager.Instance.currentOrientation);
			}
		}
	}

	/// <summary>
	/// Grants energy for time away, in milliseconds since the stamp SaveGame stored: each whole
	/// 600000 ms adds 2, and the remainder comes off the refill counter, which adds 2 more when it
	/// goes below zero. For 1500000 ms away, 4 is added and 300000 remains; a counter at 200000
	/// falls to -100000, wraps to 500000 and adds 2, so 6 in all before the total is clamped to
	/// 0..10.
	/// </summary>
	public void StartTimeTracking()
	{
		long millisecondsCurrent = DateTime.UtcNow.ToUnixMillisecs();
		long millisecondsLast = GameManager.Instance.SavedData.timestampLast;
		long millisecondsElapsed = millisecondsCurrent - millisecondsLast;
		int totalEnergy = (int)(millisecondsElapsed / 600000) * 2;

		GameManager.Instance.SavedData.remainingSecondsForEnergyRefill -= (int)(millisecondsElapsed % 600000);
		if(GameManager.Instance.SavedData.remainingSecondsForEnergyRefill < 0)
		{
			GameManager.Instance.SavedData.remainingSecondsForEnergyRefill += 600000;
			totalEnergy += 2;
		}

		SavedData.currentEnergy = (SavedData.currentEnergy + totalEnergy).ClampTo(0, 10);
	}

	/// <summary>
	/// Each pass lasts about a second and takes 1000 off the millisecond counter; at 0 it resets to
	/// 600000, adds 2 energy and raises OnEnergyRefill. At 10 energy the counter is held at 600000,
	/// so a full countdown starts once energy is spent.
	/// </summary>
	public IEnumerator EnergyRefillCountDown()
	{
		int secondsForSave = 0;

		while(true)
		{
			if(GameManager.Instance.SavedData.currentEnergy < 10)
			{
				Debug.Log(GameManager.Instance.SavedData.remainingSecondsForEnergyRefill);
				GameManager.Instance.SavedData.remainingSecondsForEnergyRefill = (GameManager.Instance.SavedData.remainingSecondsForEnergyRefill - 1000).ClampTo(0, 600000);
				if(GameManager.Instance.SavedData.remainingSecondsForEnergyRefill == 0)
				{
					GameManager.Instance.SavedData.remainingSecondsForEnergyRefill = 600000;
					GameManager.Instance.SavedData.currentEnergy = (SavedData.currentEnergy + 2).ClampTo(0, 10);
					OnEnergyRefill();
				}
			}
			else
			{
				GameManager.Instance.SavedData.remainingSecondsForEnergyRefill = 600000;
			}
			// Saves on every 15th pass, whether or not energy changed.
			secondsForSave++;
			if(secondsForSave == 15)
			{
				secondsForSave = 0;
				GameManager.Instance.SaveGame();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Toma una captura de pantalla de la app al final del frame y la guarda en la carpeta de imágenes del usuario.
	/// </summary>
	private IEnumerator TakeScreenshotCoroutine()
	{
		// Waiting for the end of the frame lets ReadPixels copy the fully rendered frame.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		var screenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

		screenshotTexture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		screenshotTexture.Apply();

		byte[] screenshotData = screenshotTexture.EncodeToPNG();
		Destroy(screenshotTexture);

		string filename = string.Format("Screenshot {0}x{1} {2}.png", width, height, System.DateTime.Now.ToString("yyyyMMdd-HHmmss"));
		string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures), filename);

		File.WriteAllBytes(path, screenshotData);
	}

	/// <summary>
	/// Checa el nombre del personaje.
	/// </summary>
	public void CheckForCharacters()
	{
		//Chequeo del nombre del characters
		if(GameManager.Instance.SavedData.characterName != null)
		{
			// Only the first boxer in the set takes the saved name.
			Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name = GameManager.Instance.SavedData.characterName;

		}
	}

	/// <summary>
	/// Guarda las variables persistentes en la memoria del dispositivo.
	/// </summary>
	public void SaveGame()
	{
		GameManager.Instance.SavedData.timestampLast = DateTime.UtcNow.ToUnixMillisecs();
		IberianSystem.IdentityManager.Instance.Save(GameManager.Instance.SavedData);
	}

	public void ShowRewardedVideoAd(string option)
	{
		AdsManager.Instance.ShowAd("rewarded_video", option);
	}

	public void ShowIntersticialVideoAd()
	{
		AdsManager.Instance.ShowAd("intersticial", string.Empty);
	}

	public void ShowAdMobIntersticial(string option)
	{
		// The flag is cleared before showing, so further calls only log until something sets it to
		// true again.
		if(AdsManager.Instance.loaded)
		{
			AdsManager.Instance.loaded = false;
			GoogleMobileAd.ShowRewardedVideo();
		}
		else
		{
			Debug.Log("VIDEO AD IS LOADING, TRY AGAIN IN A FEW SECONDS");
		}
	}
}
