/*
 * Lets the player escape a KO by tapping: AddTap counts taps, and each frame Update shows the
 * progress toward the required count and ends the player's KO once it is reached. Tutorial fights
 * use TutorialManager's static counters instead of the local count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerKO : MonoBehaviour
{
    private int totalTaps;
    [SerializeField] private CustomBattleGUI customBattleGUI;

    private void OnEnable()
    {
        totalTaps = 0;

    }

    // Update is called once per frame
    void Update()
    {
        if (FightManager.fightType != FightType.Tutorial)
        {
            customBattleGUI.PlaceKOHandler((float)totalTaps / TapsNeeded(11 - customBattleGUI.timer, customBattleGUI.Player.NumberOfKO));
            if (totalTaps >= TapsNeeded(11 - customBattleGUI.timer, customBattleGUI.Player.NumberOfKO))
            {
                Character.LauchKOend(customBattleGUI.Player);
            }

        }
        else
        {
            customBattleGUI.PlaceKOHandler((float)TutorialManager.tapsInKO / TutorialManager.totalTapsForKO);
            if (TutorialManager.tapsInKO >= TutorialManager.totalTapsForKO)
            {
                Character.LauchKOend(customBattleGUI.Player);
            }
        }
    }

    public void AddTap()
    {
        if (FightManager.fightType != FightType.Tutorial)
        {
            totalTaps++;
        }
        else{
            TutorialManager.tapsInKO++;
        }


        
        
    }

    /// <summary>
    /// The need grows with both elapsed seconds and KO count: timer 8 with one KO gives (10 + 5) *
    /// (11 - 8) = 45 taps.
    /// </summary>
    int TapsNeeded(int seconds, int numberOfKo)
    {
        return (10 + 5 * numberOfKo) * seconds;
    }
}
