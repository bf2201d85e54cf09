using UnityEngine;
using IberianIdentity;
using UnityEngine.SceneManagement;
using IberianSystem;


public class StorageMode : MonoBehaviour
{
    public void YesClick() 
    {
        // Same key as Preloader.authModeKey, so later launches initialize as authenticated.
        PlayerPrefs.SetInt("authmode", 1);

        IdentityManager.Instance.InitializeAsAuthenticated();
        Preloader.me.bundleManager.SetActive(true);
        Preloader.me.downloadPanel.SetActive(true);
        gameObject.SetActive(false);
        IdentityManager.Instance.LogIn();
    }

    public void NoClick()
    {
        //If no we go to guest mode.
        Preloader.me.bundleManager.SetActive(true);
        Preloader.me.downloadPanel.SetActive(true);
        gameObject.SetActive(false);
    }
}
