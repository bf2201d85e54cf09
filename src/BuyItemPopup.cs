/*
 * Shows a confirmation panel for buying a glove or pants item. SetUpPanel stores the item's type,
 * index and lock icon and fills the label, price text and currency sprite. OnclickBuy then spends
 * money, unlocks the item according to its type string and hides its lock.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuyItemPopup : Popup
{
    [SerializeField]
    private Image contentIcon;
    [SerializeField]
    private TextMeshProUGUI contentLabel;
    [SerializeField]
    private TextMeshProUGUI priceLabel;

    [SerializeField]
    private Image currencyIcon;

    private string itemType;
    private string itemPrice;
    private int itemID;
    private bool isHardCurrency;
    GameObject lockIcon;
    [SerializeField]
    private Sprite hardCurrencyIcon;
    [SerializeField]
    private Sprite softCurrencyIcon;

    public void SetUpPanel(int id, string type, string price, bool isHardCurrency, Sprite itemIcon, GameObject lockIcon)
    {
        itemType = type;
        itemPrice = price;
        itemID = id;
        this.isHardCurrency = isHardCurrency; 
        contentIcon.sprite = itemIcon;

        // The label shows the index plus one, in English when the saved language is "en" and in
        // Spanish otherwise, so id 0 reads "GLOVES #1". Any other type leaves the label text
        // unchanged.
        if (itemType == "Gloves")
        {
                contentLabel.text = (GameManager.Instance.SavedData.language=="en" ? "GLOVES #" : "GUANTES #") + (id+1).ToString();
        }

        if (itemType == "Pants")
        {

            contentLabel.text = (GameManager.Instance.SavedData.language=="en" ? "PANTS #" : "CALZONES #") + (id+1).ToString();
        }
    
        priceLabel.text = itemPrice;
        currencyIcon.sprite = isHardCurrency ? hardCurrencyIcon : softCurrencyIcon;
        this.lockIcon = lockIcon;
    }

    public void OnclickBuy()
    {
        
        // On success the type string picks which unlock call runs. On failure the popup closes and
        // the not-enough-money popup opens in its place.
        if (GameManager.Instance.SavedData.money >= 1000)
        {
            GameManager.Instance.SavedData.money -= 1000;

            if (itemType == "Gloves") {
                GameManager.Instance.SavedData.UnlockGlove(itemID);
            }

            if (itemType == "Pants") {
                GameManager.Instance.SavedData.UnlockPant(itemID);
            }

            Close();
            lockIcon.gameObject.SetActive(false);
        }
        else {
            Close();
            PopupManager.Instance.ShowPopup<NotEnoughtMoneyPopUp>();
        }
    }
}
