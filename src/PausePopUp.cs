/*
 * Pauses the game while the popup is enabled by setting Time.timeScale to 0, and sets it back to 1
 * when the popup is disabled. Also toggles the saved sound and music flags and keeps the mute
 * icons matched to them. Going to the main menu saves, closes, restores the time scale and loads
 * the "MainMenu" scene after 0.4 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePopUp : Popup
{
    public GameObject noSound;
    public GameObject noMusic;

    protected override void Awake()
    {
        base.Awake();
        // Sets the mute icons from the saved flags as soon as the popup is created.
        CheckMuteIcons();
    }

    public void SoundClick()
    {
        GameManager.Instance.SavedData.soundOn = !GameManager.Instance.SavedData.soundOn;
        GameManager.Instance.TurnSound(GameManager.Instance.SavedData.soundOn);
        CheckMuteIcons();
    }

    public void MusicClick()
    {
        GameManager.Instance.SavedData.musicOn = !GameManager.Instance.SavedData.musicOn;
        GameManager.Instance.TurnMusic(GameManager.Instance.SavedData.musicOn);
        CheckMuteIcons();
    }

    /// <summary>
    /// Shows each mute icon exactly when its saved flag is off.
    /// </summary>
    private void CheckMuteIcons()
    {
        if (!GameManager.Instance.SavedData.soundOn)
        {
            noSound.gameObject.SetActive(true);
        }
        else
        {
            noSound.gameObject.SetActive(false);
        }
        if (!GameManager.Instance.SavedData.musicOn)
        {
            noMusic.gameObject.SetActive(true);
        }
        else
        {
            noMusic.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        Time.timeScale = 0;
        
    }

    void OnDisable()
    {
        Time.timeScale = 1;
        
    }

    public void GoMainMenu()
    {
        GameManager.Instance.SaveGame();
        Close();
        // Restored right away because WaitForSeconds runs on scaled time. At timeScale 0 the 0.4
        // second wait in the coroutine would never finish.
        Time.timeScale = 1;
        StartCoroutine(WaitForClosePopUp());
    }

    public void Resume()
    {
        Close();
        // Set here too, so the game resumes even before OnDisable runs.
        Time.timeScale = 1;
    }

    public IEnumerator WaitForClosePopUp()
    {
        yield return new WaitForSeconds(0.4f);
        SceneManager.LoadScene("MainMenu");
    }
}
