using UnityEngine;

/// <summary>
/// Versus menu that routes to the arcade picker, survival ladder or main screen.
/// </summary>
public class VersusModeScreen : BaseScreen
{
    public void ArcadeButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<ArcadeModeCharacterPickScreen>();
    }

    public void SurvivalButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<SurvivalProgressScreen>();
    }

    public void BackButtonAction()
    {
        Singleton<ScreenManager>.Instance.ShowScreen<MainScreen>();
    }
}
