using UnityEngine;

public class LanguageMode : MonoBehaviour
{
    public void EngClick()
    {
        Singleton<GameManager>.Instance.SavedData.language = "en";
        Localization.CurrentLanguage = Singleton<GameManager>.Instance.SavedData.language;
        Preloader.me.adspanel.SetActive(true);        
        this.gameObject.SetActive(false);
    }

    public void EspClick()
    {
        Singleton<GameManager>.Instance.SavedData.language = "es";
        Localization.CurrentLanguage = Singleton<GameManager>.Instance.SavedData.language;
        Preloader.me.adspanel.SetActive(true);        
        this.gameObject.SetActive(false);
    }
}
