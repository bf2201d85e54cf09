/*
 * Gives a player without enough energy three choices: save and open the shop, request a rewarded
 * video tagged "energy", or close. Each choice closes the popup.
 */
using UnityEngine;

public class NotEnoughtEnergyPopUp : Popup
{

    public void OnClickGoShop()
    {
        GameManager.Instance.SaveGame();
        ScreenManager.Instance.ShowScreen<ShopScreen>();
        Close();
    }

    public void OnClickVideo()
    {
        AdsManager.Instance.ShowAd("rewarded_video", "energy");
        Close();
    }

    public void OnClickClose()
    {
        Close();
    }
}
