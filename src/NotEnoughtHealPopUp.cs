/*
 * Handles low story-mode health: spending a medikit heals, and a rewarded video tagged
 * "healthRecovery" is the other option. Both lead back to the story progress screen.
 */
using UnityEngine;

public class NotEnoughtHealPopUp : Popup
{

    public void OnClickHealByMedikit()
    {
        if (GameManager.Instance.SavedData.medikits > 0)
        {
            GameManager.Instance.SavedData.medikits--;
            int maxHealth = GameManager.Instance.SavedData.MaxHP();
            // Heals a third of max health using integer division, so with a MaxHP of 100 one
            // medikit adds 33.
            GameManager.Instance.SavedData.storyModeHealth += maxHealth / 3;
           
        }
        else
        {
            // The medkit popup opens, then this popup still closes and the story progress screen is
            // shown.
            PopupManager.Instance.ShowPopup<NotEnoughtMedikitsPopUp>();
        }

        Close();
        ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
    }

    public void OnClickVideo()
    {
        AdsManager.Instance.ShowAd("rewarded_video", "healthRecovery");
        Close();
        ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
        
    }

    public void OnClickClose()
    {
        Close();
    }
}
