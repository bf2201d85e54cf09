/*
 * Chooses the main menu's first screen and queues its startup popups from the saved data in a
 * single Awake pass, then saves the game. A one-shot GameManager.initialMenu overrides the default
 * MainScreen. The tutorial, name and rate-me popups are gated one after another: the name popup
 * needs the tutorial done, and rate-me also needs a name. The cloud-account check runs once per
 * run.
 */
using Extensions.System;
using IberianIdentity;
using IberianSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuSceneManager : MonoBehaviour
{
    void Awake()
    {
        if (GameManager.Instance.initialMenu == null)
        {
            ScreenManager.Instance.ShowScreenInstantly<MainScreen>();
        }
        else
        {
            ScreenManager.Instance.ShowScreenInstantly(GameManager.Instance.initialMenu);
            // Cleared after use, so later loads of this scene fall back to MainScreen.
            GameManager.Instance.initialMenu = null;
        }

        //Launch the tutorial IntroPopUp.
        if (!GameManager.Instance.SavedData.isTutorialDone)
        {
            PopupManager.Instance.ShowPopup<GoTutorialPopUp>();
        }

        // A new player who has not finished the tutorial gets only the tutorial popup, never the
        // name popup.
        if (GameManager.Instance.SavedData.isTutorialDone && GameManager.Instance.SavedData.characterName == null)
        {
            PopupManager.Instance.ShowPopup<CharacterNamePopup>();
        }

        if (GameManager.Instance.SavedData.characterName != null)
        {
            // The saved name is written onto boxer 0 on every load, so it is the player's own
            // boxer.
            GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name = GameManager.Instance.SavedData.characterName;
        }

        //Launch the rate me popup.
        if (GameManager.Instance.SavedData.rated == false && GameManager.Instance.SavedData.isTutorialDone && GameManager.Instance.SavedData.characterName != null)
        {
                PopupManager.Instance.ShowPopup<RateMePopup>();
        }

        // The main screen offers a guest who has done the tutorial the cloud account, once a run.
        if (GameManager.Instance.SavedData.isTutorialDone && ScreenManager.Instance.CurrentScreen is MainScreen && !SwitchToAuthManager.Instance.alreadyAsked)
        {
            SwitchToAuthManager.Instance.alreadyAsked = true;
            SwitchToAuthManager.Instance.CheckIfConnectedToAuth();
        }

        GameManager.Instance.SaveGame();
    }
}
