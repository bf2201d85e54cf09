/*
 * Drives a panel that always leads on to the store panel. Each button shows
 * Preloader.me.storePanel and hides this object, and FixedUpdate does the same once
 * SavedData.noAds is true. NoAdsButtonAction starts the ads-removal purchase, or shows an
 * already-active message box if noAds is already set.
 */
using UnityEngine;

public class AdsMode : MonoBehaviour
{
    public void AdsClick()
    {
        Preloader.me.storePanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void NoAdsClick()
    {
        GameManager.Instance.SavedData.noAds = true;
        Preloader.me.storePanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void NoAdsButtonAction()
    {
             if (!GameManager.Instance.SavedData.noAds)
            {
                PurchaseManager.Instance.Purchase_DISABLE_ADS();
            }
            else
            {
                var messageBoxPopup = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
                messageBoxPopup.TitleText = Localization.GetString("Popup.NoAdsAlreadyActive.Title");
                messageBoxPopup.CaptionText = Localization.GetString("Popup.NoAdsAlreadyActive.Caption");
                messageBoxPopup.ButtonText = Localization.GetString("UI.Button.OK");

            }
    }
    void FixedUpdate()
    {

        // This is polled every fixed step, so noAds becoming true by any route closes this panel
        // on the next physics tick.
        if (GameManager.Instance.SavedData.noAds)
        {
            Preloader.me.storePanel.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}
