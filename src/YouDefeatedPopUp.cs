/*
 * After a story defeat, empties the quarter, semi and final fight lists and resets the combat
 * index to 0. It then restores story health to max and returns to the story progress screen.
 */
using UnityEngine;

public class YouDefeatedPopUp : Popup
{

    public void OnClickContinue()
    {
        GameManager.Instance.SavedData.currentCharacterIndexQuarters = new Fight[0];
        GameManager.Instance.SavedData.currentCharacterIndexSemis = new Fight[0];
        GameManager.Instance.SavedData.currentCharacterIndexFinal = new Fight[0];
        GameManager.Instance.SavedData.currentCombatIndex = 0;
        GameManager.Instance.SavedData.storyModeHealth = GameManager.Instance.SavedData.MaxHP();
        ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
        Close();
    }
}
