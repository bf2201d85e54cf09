using UnityEngine;
using TMPro;

/// <summary>
/// Daily reward: the claim panel while a reward is available, otherwise the time left until the
/// next one.
/// </summary>
public class DailyRewardScreen : BaseScreen
{
    /// <summary>
    /// The claim panel of the shown screen; AdsManager hides it when the reward video has been
    /// watched.
    /// </summary>
    public static GameObject myPanel;

    [SerializeField]
    private GameObject claimPanel;
    [SerializeField]
    private TextMeshProUGUI countDownText;

    public override void OnShow()
    {
        myPanel = claimPanel;
        claimPanel.SetActive(GameManager.Instance.SavedData.CheckTimeForDailyReward(false));
    }

    public override void OnHide()
    {
        myPanel = null;
    }

    void Update()
    {
        countDownText.gameObject.SetActive(!claimPanel.activeSelf);
        if (!claimPanel.activeSelf)
        {
            countDownText.text = GameManager.Instance.SavedData.DailyRewardCountDown().ToString(@"hh\:mm\:ss");
        }
    }

    /// <summary>
    /// Marks today's reward as taken and saves before the reward video is shown.
    /// </summary>
    public void ClaimButtonAction()
    {
        GameManager.Instance.SavedData.CheckTimeForDailyReward(true);
        GameManager.Instance.SaveGame();
        GameManager.Instance.ShowRewardedVideoAd("dailyReward");
    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }
}
