/*
 * Shows and edits the saved settings: language, game services sign-in, music and sound. Start
 * copies the saved values into the toggles. The language, music and sound handlers write the new
 * value to the saved data and then call Start again, so every toggle is resynced. The game
 * services toggle switches between authenticated and guest identity, stores the chosen mode under
 * Preloader.authModeKey and loads SavedData again. GoTutorial sets up the same tutorial fight as
 * the tutorial popup, saves and loads the tutorial scene.
 */
using IberianIdentity;
using IberianSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsPopUp : Popup
{
    [SerializeField]
    private Toggle engLang;
    [SerializeField]
    private Toggle esLang;
    [SerializeField]
    private Toggle gameServices;
    [SerializeField]
    private Toggle music;
    [SerializeField]
    private Toggle sound;

    void Start()
    {

        Canvas.ForceUpdateCanvases();

        // Any language other than "en" turns on the Spanish toggle.
        if (GameManager.Instance.SavedData.language == "en")
        {
            esLang.isOn = false;
            engLang.isOn = true;
        }
        else
        {
            engLang.isOn = false;
            esLang.isOn = true;
        }

        // Checked only when the identity is not a guest.
        gameServices.isOn = !IdentityManager.Instance.IsGuest;
        music.isOn = GameManager.Instance.SavedData.musicOn;
        sound.isOn = GameManager.Instance.SavedData.soundOn;
    }

    public void EngLanguageValueChange(bool value)
    {
        // Turning English off selects Spanish and turning it on selects English; the Spanish
        // handler mirrors this. When Start reassigns both toggles and fires these handlers again,
        // they write the same language the first call chose.
        GameManager.Instance.SavedData.language = value ? "en" : "es";

        Localization.CurrentLanguage = GameManager.Instance.SavedData.language;

        Start();       
    }

    public void EspLanguageValueChange(bool value)
    {
        GameManager.Instance.SavedData.language = value ? "es" : "en";

        Localization.CurrentLanguage = GameManager.Instance.SavedData.language;

        Start();
    }

    public void GameServicesValueChange(bool value)
    {
        if(value)
        {
            // Saved first, so current progress is written before the identity switches and
            // SavedData is loaded again.
            GameManager.Instance.SaveGame();
            PlayerPrefs.SetInt(Preloader.authModeKey, 1);
            IdentityManager.Instance.InitializeAsAuthenticated();
            IdentityManager.Instance.Load(typeof(SavedData));
            

        }
        else
        {
            GameManager.Instance.SaveGame();
            IdentityManager.Instance.InitializeAsGuest();
            PlayerPrefs.SetInt(Preloader.authModeKey, 0);
            IdentityManager.Instance.Load(typeof(SavedData));
           
        }
    }

    public void MusicValueChange(bool value)
    {
        GameManager.Instance.SavedData.musicOn = value;
        GameManager.Instance.TurnMusic(value);
        Start();
    }

    public void SoundValueChange(bool value)
    {
       GameManager.Instance.SavedData.soundOn = value;
        GameManager.Instance.TurnSound(value);
        Start();
    }

    public void GoTutorial()
    {
        FightManager.enemy = GameManager.Get<BoxerManager>().boxerSet.Boxers[1].CharacterInfo;
        FightManager.player = GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo;
        FightManager.stage = GameManager.Get<StageManager>().stageSet.Stages[2].StageInfo;
        FightManager.fightType = FightType.Tutorial;
        FightManager.glovesFoeID = 0;
        FightManager.pantsFoeID = 0;
        FightManager.glovesPlayerID = 0;
        FightManager.pantsPlayerID = 0;
        GameManager.Instance.SaveGame();
        // SceneManager.LoadScene takes effect on the next frame, so Close still runs on this
        // popup.
        SceneManager.LoadScene("Tutorial");
        Close();
    }


    public void CloseButton()
    {
        Close();
    }

}
