/*
 * Each button stores a language code in SavedData, pushes it into Localization.CurrentLanguage,
 * then opens the ads panel and hides this picker.
 */
using UnityEngine;

public class LanguageMode : MonoBehaviour
{
    public void EngClick()
    {
        GameManager.Instance.SavedData.language = "en";
        Localization.CurrentLanguage = GameManager.Instance.SavedData.language;
        Preloader.me.adspanel.SetActive(true);        
        this.gameObject.SetActive(false);
    }

    public void EspClick()
    {
        GameManager.Instance.SavedData.language = "es";
        Localization.CurrentLanguage = GameManager.Instance.SavedData.language;
        Preloader.me.adspanel.SetActive(true);        
        this.gameObject.SetActive(false);
    }
}
