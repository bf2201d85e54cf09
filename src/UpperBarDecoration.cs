using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extensions.UnityEngine;
using TMPro;

/// <summary>
/// Top bar showing energy out of 10, money and medkits, with a refill clock and random shine passes
/// over their materials.
/// </summary>
public class UpperBarDecoration : BaseDecoration
{
    const string shineTextureName = "_ShineTex";

    /// <summary>
    /// Energy Text
    /// </summary>
    [Header("Data display"), SerializeField]
    private TextMeshProUGUI energyText;

    /// <summary>
    /// Energy Silver Fill
    /// </summary>
    [SerializeField]
    private Image energyFill;

    /// <summary>
    /// Clock activated
    /// </summary>
    [SerializeField]
    private GameObject clock;

    [SerializeField]
    private Image clockFill;

    /// <summary>
    /// Refill anim
    /// </summary>
    [SerializeField]
    private GameObject refillAnim;

    /// <summary>
    /// Money Text
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI moneyText;

    /// <summary>
    /// Medikit Text
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI medikitText;

    [Header("Material management")]
    /// <summary>
    /// Pulse material to change offset each x seconds.
    /// </summary>
    [SerializeField]
    private Material pulseMaterial;

    /// <summary>
    /// Pulse material to change offset each x seconds.
    /// </summary>
    [SerializeField]
    private Material moneyMaterial;

    /// <summary>
    /// Pulse material to change offset each x seconds.
    /// </summary>
    [SerializeField]
    private Material medikitMaterial;

    protected override void Awake()
    {
        base.Awake();
        // Fills the texts once before the first Update so no placeholder text shows.
        UpdateData();
    }

    private void Update()
    {
        UpdateData();
    }

    // Subscribe to OnEnergyRefill
    private void OnEnable()
    {
        // Any handler subscribed here has to be removed in OnDisable. The shine effects stop with
        // the object, so they start again each time it is enabled.
        GameManager.Instance.OnEnergyRefill += OnEnergyRefill;
        StartCoroutine(StartRandomEffects());
    }

    // Unsubscribe from OnEnergyRefill
    private void OnDisable()
    {
        // The null check covers GameManager being gone first during shutdown or scene unload.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnEnergyRefill -= OnEnergyRefill;
        }
    }

    /// <summary>
    /// Handles the energy refill event made by the GameManager
    /// </summary>
    private void OnEnergyRefill()
    {
        this.refillAnim.SetActive(true);
    }

    // Remove energy to the current amount of enery
    public void EnergySubstraction()   
    {
        // No lower bound is checked here; callers must make sure energy is above 0.
        GameManager.Instance.SavedData.currentEnergy -= 1;
        GameManager.Instance.SaveGame();
    }


    public void UpdateData()
    {
        // The maximum energy of 10 is written here and in the fill and clock checks, so all of
        // these must change together.
        energyText.text = string.Format("{0}/{1}", GameManager.Instance.SavedData.currentEnergy, 10);
        moneyText.text = string.Format("{0}", GameManager.Instance.SavedData.money);
        medikitText.text = string.Format("x{0}", GameManager.Instance.SavedData.medikits);
        // The cast to float avoids integer division; 7 energy gives 0.7.
        energyFill.fillAmount = (float)GameManager.Instance.SavedData.currentEnergy / 10;
        if(GameManager.Instance.SavedData.currentEnergy < 10) {
            clock.SetActive(true);
            // The clock fill is the remaining count over 600000, so 300000 remaining shows half
            // full.
            clockFill.fillAmount = GameManager.Instance.SavedData.remainingSecondsForEnergyRefill / 600000f;
        }
        else
        {
            // At full energy the refill countdown is reset to 600000 on every frame.
            GameManager.Instance.SavedData.remainingSecondsForEnergyRefill = 600000;
            clock.SetActive(false);
           
        }
    }

    public override bool VisibleInScreen(int screenIndex)
    {
        return base.VisibleInScreen(screenIndex);
    }

    /// <summary>
    /// Start Shining Effects.
    /// </summary>
    /// <returns>Effect changing.</returns>
    private IEnumerator StartRandomEffects()
    {
        // The three materials are shared assets, so offsets set here affect anything else using
        // them.
        pulseMaterial.SetTextureOffsetX(shineTextureName, 0.5f);
        moneyMaterial.SetTextureOffsetX(shineTextureName, 0.5f);
        medikitMaterial.SetTextureOffsetX(shineTextureName, 0.5f);

        while (true)
        {
            float shiningTime = RandomUtil.NextGaussianRanged(.8f, 4f);
            // Waits in real time so the shine keeps running while the pause popup sets timeScale
            // to 0.
            yield return new WaitForSecondsRealtime(shiningTime);
            Material changingMaterial = RandomUtil.NextInRange(pulseMaterial, moneyMaterial, medikitMaterial);

            float time = 0.0f;
            // 0.8 per second, so each sweep lasts 1.25 seconds.
            float sweepSpeed = 0.8f;

            while (time < 1f)
            {
                // The offset moves from 0.5 down to about -0.5 and stays there until this
                // material's next sweep.
                changingMaterial.SetTextureOffsetX(shineTextureName, 0.5f - time);
                time += Time.unscaledDeltaTime * sweepSpeed;
                yield return null;
            }
        }
    }

    public void GoSettings()
    {
        PopupManager.Instance.ShowPopup<SettingsPopUp>();
    }
}
