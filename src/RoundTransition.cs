using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the fight's fade object, which CustomBattleGUI.RoundCountDown turns on after rounds 1
/// and 2: when the fade has run its time, the next round starts with the boxers back in their
/// corners, and the fade object turns itself off.
/// </summary>
public class RoundTransition : MonoBehaviour
{
    /// <summary>
    /// Seconds the fade lasts, in scaled time, so a paused fight holds it.
    /// </summary>
    [SerializeField]
    private float fadeTime = 1f;

    void OnEnable()
    {
        StartCoroutine(Transition());
    }

    private IEnumerator Transition()
    {
        yield return new WaitForSeconds(fadeTime);

        FightManager.me.StartNewRound();
        CharacterInstantiator.me.CharactersReposition();
        gameObject.SetActive(false);
    }
}
