using UnityEngine;

/// <summary>
/// Main menu hub that every other screen's back button returns to.
/// </summary>
public class MainScreen : BaseScreen
{
    public void StoryButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<StorySelectionScreen>();
    }

    public void VersusButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<VersusModeScreen>();
    }

    public void GymButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<GymScreen>();
    }

    public void ShopButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<ShopScreen>();
    }

    public void MoreGamesButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<MoreGamesScreen>();
    }

    public void DailyRewardButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<DailyRewardScreen>();
    }
}
