/*
 * Writes a fight's experience and money rewards into two text labels whenever the component is
 * enabled, and exposes both inspector-set amounts as read-only properties.
 */
using UnityEngine;
using TMPro;

public class EndFightReward : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI expirience;

    [SerializeField]
    private TextMeshProUGUI money;

    [SerializeField]
    private int expirienceAmount;
    public int ExpirienceAmount
    {
        get
        {
            return expirienceAmount;
        }
    }

    [SerializeField]
    private int moneyAmount;
    public int MoneyAmount
    {
        get
        {
            return moneyAmount;
        }
    }

    #region Unity functions
    /// <summary>
    /// The labels are filled only here, so a changed amount shows up only after the object is
    /// disabled and enabled again.
    /// </summary>
    void OnEnable()
    {
        expirience.text = "+<color=#7EFFB9FF>" + expirienceAmount + "</color> EXP. POINTS";
        money.text = "+<color=#7EFFB9FF>" + moneyAmount + "</color>";
    }
    #endregion
}
