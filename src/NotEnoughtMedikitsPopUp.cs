/*
 * When no medikits are left, offers three choices: save and open the shop, request a rewarded
 * video tagged "medikits", or close.
 */
using UnityEngine;

public class NotEnoughtMedikitsPopUp : Popup
{
    public void OnClickGoShop()
    {
        GameManager.Instance.SaveGame();
        Close();
        ScreenManager.Instance.ShowScreen<ShopScreen>();
    }

    public void OnClickVideo()
    {
        AdsManager.Instance.ShowAd("rewarded_video", "medikits");
        Close();
    }

    public void OnClickClose()
    {
        Close();
    }
}
