/*
 * Moves a guest player onto an authenticated account. CheckIfConnectedToAuth offers a yes/no popup
 * only when the player is a guest, and a positive answer calls Switch. Switch shows a waiting
 * popup with a cycling caption, subscribes to the identity manager's switch events and starts the
 * switch with SavedData as the expected type. Either result handler stops the caption loop, closes
 * the popup, unsubscribes both handlers, shows a message and raises OnSwitchToAuthFinished; only
 * success adopts the loaded data, records auth mode in PlayerPrefs and saves.
 */
using System.Collections;
using UnityEngine;

[PrefabAttribute("Managers/SwitchToAuthManager", true)]
public class SwitchToAuthManager : Singleton<SwitchToAuthManager>
{
	public delegate void OnSwitchToAuthAction();

	/// <summary>
	/// Starts with an empty handler, so raising the event with no subscribers does nothing instead
	/// of throwing.
	/// </summary>
	public event OnSwitchToAuthAction OnSwitchToAuthFinished = delegate
	{
	};

	[HideInInspector]
	public bool alreadyAsked;

	/// <summary>
	/// Assigned in Switch and closed by both result handlers, so Switch must have run before either
	/// handler fires.
	/// </summary>
	private WaitingPopup m_waitingPopUp;

	public void CheckIfConnectedToAuth()
	{
		if (IberianSystem.IdentityManager.Instance.IsGuest)
		{
			YesNoPopup yesNoPopup = PopupManager.Instance.ShowPopup<YesNoPopup>();
			yesNoPopup.TitleText = Localization.GetString("Popup.WantToConnectAuth.Title");
			yesNoPopup.CaptionText = Localization.GetStringFormatted(Localization.CurrentLanguage, "Popup.WantToConnectAuth.Caption", "Google Play");
			yesNoPopup.NegativeButtonText = Localization.GetString("Popup.WantToConnectAuth.Later");
			yesNoPopup.PositiveButtonText = Localization.GetString("Popup.WantToConnectAuth.Connect");
			// Only the positive answer is wired here, so the negative button starts no switch.
			yesNoPopup.OnPositiveResponse += delegate
			{
				Switch();
			};
		}
	}

	public void Switch()
	{
		m_waitingPopUp = PopupManager.Instance.ShowPopup<WaitingPopup>();
		m_waitingPopUp.CaptionText = Localization.GetString("Popup.WaitingToConnect.1");
		// Started by name so that StopCoroutine with the same string can end it in the result
		// handlers.
		StartCoroutine("DinamicLoadingText");
		// Removing before adding keeps a repeated Switch call from subscribing twice, which would
		// run each handler twice for one result.
		IberianSystem.IdentityManager.Instance.OnSwitchComplete -= OnSwitchCompleted;
		IberianSystem.IdentityManager.Instance.OnSwitchFail -= OnSwitchFailed;
		IberianSystem.IdentityManager.Instance.OnSwitchComplete += OnSwitchCompleted;
		IberianSystem.IdentityManager.Instance.OnSwitchFail += OnSwitchFailed;
		// The handlers are attached before the request, so a result raised during this call is
		// still handled.
		IberianSystem.IdentityManager.Instance.SwitchToAuthenticated(typeof(SavedData));
		// Set only after SwitchToAuthenticated has been called, so during that call the manager
		// still holds whatever function it had before.
		IberianSystem.IdentityManager.Instance.calculateGameValue = WorthCalculator;
	}

	public IEnumerator DinamicLoadingText()
	{
		// Loops until StopCoroutine ends it; each caption stays for one second, so the
		// three-caption cycle repeats every three seconds.
		while (true)
		{
			m_waitingPopUp.CaptionText = Localization.GetString("Popup.WaitingToConnect.1");
			yield return new WaitForSeconds(1f);
			m_waitingPopUp.CaptionText = Localization.GetString("Popup.WaitingToConnect.2");
			yield return new WaitForSeconds(1f);
			m_waitingPopUp.CaptionText = Localization.GetString("Popup.WaitingToConnect.3");
			yield return new WaitForSeconds(1f);
		}
	}

	private void OnSwitchCompleted(object playerData)
	{
		// The loop is stopped before the popup closes so it no longer writes captions to that
		// popup.
		StopCoroutine("DinamicLoadingText");
		m_waitingPopUp.ForceClose();
		// Both handlers are removed so a later result from the manager cannot run this flow a
		// second time.
		IberianSystem.IdentityManager.Instance.OnSwitchComplete -= OnSwitchCompleted;
		IberianSystem.IdentityManager.Instance.OnSwitchFail -= OnSwitchFailed;
		// A null result keeps the current SavedData; a non-null object of any type other than
		// SavedData makes the cast throw.
		if (playerData != null)
		{
			GameManager.Instance.SavedData = (SavedData)playerData;
			Localization.CurrentLanguage = GameManager.Instance.SavedData.language;
		}
		// Stores 1 under the preloader's auth-mode key even when no data came back.
		PlayerPrefs.SetInt(Preloader.authModeKey, 1);
		MessageBoxPopup messageBoxPopup = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
		messageBoxPopup.TitleText = Localization.GetString("Popup.ConnectedWithSuccess.Title");
		messageBoxPopup.CaptionText = Localization.GetString("Popup.ConnectedWithSuccess.Caption");
		messageBoxPopup.ButtonText = Localization.GetString("Popup.ConnectedWithSuccess.Continue");
		if (OnSwitchToAuthFinished != null)
		{
			OnSwitchToAuthFinished();
		}
		// Saves the current data, loaded or kept from the guest session, after
		// OnSwitchToAuthFinished listeners have run.
		IberianSystem.IdentityManager.Instance.Save(GameManager.Instance.SavedData);
	}

	private void OnSwitchFailed(string failMessage)
	{
		StopCoroutine("DinamicLoadingText");
		m_waitingPopUp.ForceClose();
		IberianSystem.IdentityManager.Instance.OnSwitchComplete -= OnSwitchCompleted;
		IberianSystem.IdentityManager.Instance.OnSwitchFail -= OnSwitchFailed;
		// Unlike success, failure leaves SavedData and the PlayerPrefs key unchanged and saves
		// nothing.
		Debug.Log("Switch to authenticated fail: " + failMessage);
		MessageBoxPopup messageBoxPopup = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
		messageBoxPopup.TitleText = Localization.GetString("Popup.ConnectedWithFailure.Title");
		messageBoxPopup.CaptionText = Localization.GetString("Popup.ConnectedWithFailure.Caption");
		messageBoxPopup.ButtonText = Localization.GetString("Popup.ConnectedWithFailure.Continue");
		if (OnSwitchToAuthFinished != null)
		{
			OnSwitchToAuthFinished();
		}
	}

	/// <summary>
	/// Scores saved data so each unlocked character outweighs any money: 3 characters and 2500
	/// money give 3 * 1000000 + 2500 = 3002500. An argument that is not SavedData makes the cast
	/// throw.
	/// </summary>
	public float WorthCalculator(object data)
	{
		SavedData savedData = (SavedData)data;
		return savedData.unlockedCharacters.Length * 1000000f + savedData.money;
	}
}
