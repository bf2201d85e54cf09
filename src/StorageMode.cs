using UnityEngine;
using IberianIdentity;
using UnityEngine.SceneManagement;
using IberianSystem;


public class StorageMode : MonoBehaviour
{
    public void YesClick() 
    {
        // Later launches read this key and initialize as authenticated.
        PlayerPrefs.SetInt(Preloader.authModeKey, 1);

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
