/*
 * Fills one row of the survival ladder with a round label, portrait, name, star icons and a win
 * marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SurvivalOpponentPrefab: MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI roundNumber;
    [SerializeField]
    private Image boxerPortrait;
    [SerializeField]
    private TextMeshProUGUI boxerName;
    [SerializeField]
    private GameObject winIcon;
    [SerializeField]
    private GameObject[] stars;

    public void SetUp(int roundNumber, Sprite boxerPortrait, string boxerName, bool winIcon, int stars)
    {
        // The round number is zero-based and the label adds one, so 0 shows "Round1" or "Ronda1",
        // with no space.
        this.roundNumber.text = GameManager.Instance.SavedData.language == "en" ? "Round"+ (roundNumber + 1).ToString() : "Ronda" + (roundNumber+1).ToString();
        // A null portrait leaves the prefab's existing sprite.
        if(boxerPortrait != null)
        this.boxerPortrait.sprite = boxerPortrait;
        this.boxerName.text = boxerName;
        // Turns on stars+1 icons, capped at the array length, so 0 lights one star; icons are only
        // ever switched on here.
        for (int i = 0; i < stars+1; i++)
        {
            if (i < this.stars.Length)
            {
                this.stars[i].gameObject.SetActive(true);

            }
        }
        this.winIcon.gameObject.SetActive(winIcon);
    }

}
