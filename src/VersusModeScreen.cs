/*
 * Routes the versus menu: arcade opens character pick, survival opens the survival progress
 * screen, and back returns to the main menu.
 */
using UnityEngine;

public class VersusModeScreen : BaseScreen
{
    public void ArcadeButtonAction()
    {
        ScreenManager.Instance.ShowScreen<ArcadeModeCharacterPickScreen>();
    }

    public void SurvivalButtonAction()
    {
        ScreenManager.Instance.ShowScreen<SurvivalProgressScreen>();
    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }
}
