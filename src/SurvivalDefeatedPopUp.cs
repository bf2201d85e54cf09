/*
 * After a survival defeat, restores survival health to max, clears the current fights and resets
 * the round to 0. It then saves and returns to the survival progress screen.
 */
using UnityEngine;

public class SurvivalDefeatedPopUp : Popup
{
    public void OnClickContinue()
    {
        GameManager.Instance.SavedData.survivalModeHealth = GameManager.Instance.SavedData.MaxHP();
        GameManager.Instance.SavedData.currentSurvivalFights = new Fight[0];
        GameManager.Instance.SavedData.currentSurvivalRound = 0;
        GameManager.Instance.SaveGame();
        Close();
        ScreenManager.Instance.ShowScreen<SurvivalProgressScreen>();
    }
}
