/*
 * Lets the player buy or equip one glove or pants item by id. On enable, it shows the lock icon
 * when saved data says the item is still locked. On click, a locked item opens a BuyItemPopup with
 * the item's price, icon and lock icon, while an unlocked item is equipped on a screen chosen by
 * this object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WearButton : MonoBehaviour
{
    [SerializeField]
    private int price;
    [SerializeField]
    private GameObject lockIcon;
    [SerializeField]
    private int id;
    /// <summary>
    /// The two flags are checked independently, so an object with both set runs both the glove and
    /// the pants branch.
    /// </summary>
    [SerializeField]
    public bool isGloveItem;
    [SerializeField]
    public bool isPantItem;
    [SerializeField]
    private Sprite itemIcon;
    [SerializeField]
    private Image wearImage;

    void OnEnable()
    {
        if (isGloveItem)
        {
            // The lock state is read again on every enable, so a purchase shows up the next time
            // this button is enabled.
            lockIcon.SetActive(!GameManager.Instance.SavedData.IsGloveUnlocked(id));
        }
        if (isPantItem)
        {
            lockIcon.SetActive(!GameManager.Instance.SavedData.IsPantUnlocked(id));
        }
    }

    public void OnButtonClick()
    {
        if (isGloveItem)
        {
            if (!GameManager.Instance.SavedData.IsGloveUnlocked(id))
            {
                var popUp = PopupManager.Instance.ShowPopup<BuyItemPopup>();
                popUp.SetUpPanel(id, "Gloves", price.ToString(), false,itemIcon, lockIcon);
            }
            else
            {
                // The object name picks the target: "StoryHolder" goes to the story screen,
                // "SurvivalHolder" to the survival screen, and any other name to the arcade pick
                // screen. That screen's static me must already be set.
                if (this.transform.name == "StoryHolder")
                {
                    StoryProgressScreen.me.PickGloves(id);
                }
                else if (this.transform.name == "SurvivalHolder")
                {
                    SurvivalProgressScreen.me.PickGloves(id);
                }
                else
                {
                    ArcadeModeCharacterPickScreen.me.PickGloves(id);
                }
            }
        }
        if (isPantItem)
        {
            if (!GameManager.Instance.SavedData.IsPantUnlocked(id))
            {
                var popUp = PopupManager.Instance.ShowPopup<BuyItemPopup>();
                popUp.SetUpPanel(id, "Pants", price.ToString(), false,itemIcon, lockIcon);
            }
            else
            {
                // Pants use the same name-based routing as gloves.
                if (this.transform.name == "StoryHolder")
                {
                    StoryProgressScreen.me.PickPants(id);
                }
                else if (this.transform.name == "SurvivalHolder")
                {
                    SurvivalProgressScreen.me.PickPants(id);
                }
                else
                {
                    ArcadeModeCharacterPickScreen.me.PickPants(id);
                }
            }
        }
    }
}
