using UnityEngine;

public class NotEnoughtEnergyPopUp : Popup
{

    /// <summary>
    /// Saves before switching to the shop screen.
    /// </summary>
    public void OnClickGoShop()
    {
        GameManager.Instance.SaveGame();
        ScreenManager.Instance.ShowScreen<ShopScreen>();
        Close();
    }

    public void OnClickVideo()
    {
        Debug.Log("PLACE VIDEO HERE");
        // Grants 2 energy with no upper check, so energy can go past the 10 shown as the maximum
        // in the upper bar.
        GameManager.Instance.SavedData.currentEnergy += 2;
        Close();
    }

    public void OnClickClose()
    {
        Close();
    }
}
