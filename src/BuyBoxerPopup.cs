/*
 * Shows a confirmation panel for buying one boxer and, on purchase, spends saved money and unlocks
 * that boxer. SetUpPanel must run first: it stores the boxer index and the lock object that
 * OnclickBuy later uses, and it fills the portrait, name and price from the BoxerManager's boxer
 * set.
 */
using UnityEngine;
using UnityEngine.UI; 
using TMPro;

public class BuyBoxerPopup : Popup
{
    private int id;
    [SerializeField]
    private Image boxerPortrait;
    [SerializeField]
    private TextMeshProUGUI boxerName;
    [SerializeField]
    private TextMeshProUGUI priceLabel;
    GameObject boxerLock;

    
    /// <summary>
    /// id indexes boxerSet.Boxers. boxerLock is the boxer's lock, hidden after purchase.
    /// </summary>
    public void SetUpPanel(int id, GameObject boxerLock) {

        this.id = id;
        boxerPortrait.sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[id].CharacterInfo.Portrait;
        boxerName.text = GameManager.Get<BoxerManager>().boxerSet.Boxers[id].CharacterInfo.Name;
        priceLabel.text = GameManager.Get<BoxerManager>().boxerSet.Boxers[id].CharacterInfo.Price.ToString();
        this.boxerLock = boxerLock;

    }

    public void OnclickBuy ()
    {
        // The price is read again from the boxer set, not from the label, and equal money is
        // enough: 500 money buys a 500-priced boxer and leaves 0.
        if (GameManager.Instance.SavedData.money >= GameManager.Get<BoxerManager>().boxerSet.Boxers[id].CharacterInfo.Price) {

            GameManager.Instance.SavedData.money -=  GameManager.Get<BoxerManager>().boxerSet.Boxers[id].CharacterInfo.Price;
            GameManager.Instance.SavedData.UnlockCharacter(id);
            Close();
            boxerLock.SetActive(false);
        }
        else {
            Close();
            PopupManager.Instance.ShowPopup<NotEnoughtMoneyPopUp>();
        }

    }

    public void OnClickClose ()
    {
        Close();
    }
}
