/*
 * Saves the game and opens the shop, or just closes.
 */
using UnityEngine;


public class NotEnoughtMoneyPopUp : Popup
{
    public void OnClickGoShop()
    {
        GameManager.Instance.SaveGame();
        Close();
        ScreenManager.Instance.ShowScreen<ShopScreen>();
    }

    public void OnClickClose()
    {
        Close();
    }
}
