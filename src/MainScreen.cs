/*
 * Each button action only asks ScreenManager to show one screen by its type, so navigation from
 * here changes no saved data.
 */
using UnityEngine;

/// <summary>
/// Main menu hub that every other screen's back button returns to.
/// </summary>
public class MainScreen : BaseScreen
{
    public void StoryButtonAction()
    {
        ScreenManager.Instance.ShowScreen<StorySelectionScreen>();
    }

    public void VersusButtonAction()
    {
        ScreenManager.Instance.ShowScreen<VersusModeScreen>();
    }

    public void GymButtonAction()
    {
        ScreenManager.Instance.ShowScreen<GymScreen>();
    }

    public void ShopButtonAction()
    {
        ScreenManager.Instance.ShowScreen<ShopScreen>();
    }

    public void MoreGamesButtonAction()
    {
        ScreenManager.Instance.ShowScreen<MoreGamesScreen>();
    }

    public void DailyRewardButtonAction()
    {
        // DailyRewardScreen.OnShow then chooses between its claim panel and the countdown to the
        // next reward.
        ScreenManager.Instance.ShowScreen<DailyRewardScreen>();
    }
}
