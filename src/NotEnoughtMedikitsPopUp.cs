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
        Debug.Log("PLACE VIDEO HERE");
        // Grants 2 medkits straight away.
        GameManager.Instance.SavedData.medikits += 2;
        Close();
    }

    public void OnClickClose()
    {
        Close();
    }
}
