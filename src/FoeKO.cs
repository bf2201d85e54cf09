/*
 * Gives a knocked-out enemy a chance to recover: each time the component is enabled, a coroutine
 * rolls once per second for up to ten seconds and, on a success, ends the enemy's KO and stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FoeKO : MonoBehaviour
{
    [SerializeField] CustomBattleGUI customBattleGUI;


    private void OnEnable()
    {
        StartCoroutine(WakeUpProbability());

    }


    private bool WakeUp()
    {
        Debug.Log(customBattleGUI.Enemy.NumberOfKO);
        bool wakeUP = false;
        int random = Random.Range(0, 100);

        // Random.Range(0, 100) yields 0 to 99, so the checks pass for 17, 7 and 3 of those values
        // at KO counts 1, 2 and 3; any other count never wakes the enemy.
        if (customBattleGUI.Enemy.NumberOfKO == 1 && random <= 16)
        {
            wakeUP = true;
        }

        if (customBattleGUI.Enemy.NumberOfKO == 2 && random <= 6)
        {
            wakeUP = true;
        }

        if (customBattleGUI.Enemy.NumberOfKO == 3 && random <= 2)
        {
            wakeUP = true;
        }

        return wakeUP;
    }

    IEnumerator WakeUpProbability()
    {
        int timer = 10;

        while (timer > 0)
        {
            yield return new WaitForSeconds(1f);
            timer--;

            if (WakeUp())
            {
                Debug.Log("WakeUP");
                Character.LauchKOend(customBattleGUI.Enemy);
                break;
            }

        }
    }
}
