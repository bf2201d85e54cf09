/*
 * UI fill bar exposing an Image's fillAmount as Ratio, where 0 is empty and 1 full; OnChange lets
 * a value-changed callback set it directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gauge : MonoBehaviour
{
    #region Private fields
    private Image gaugeImage;
    #endregion

    #region Properties
    public float Ratio
    {
        get
        {
            return gaugeImage.fillAmount;
        }

        set
        {
            gaugeImage.fillAmount = value;
        }
    }
    #endregion

    #region Unity calls
    void Awake()
    {
        gaugeImage = GetComponent<Image>();
    }
    #endregion

    #region Public methods
    public void OnChange(float ratio)
    {
        Ratio = ratio;
    }
    #endregion
}
