/*
 * Runs a fighter's attacks as timed coroutines and tracks which moves the left and right inputs
 * trigger. AttackStart checks stamina and starts Attack. Attack pays the cost, shows the hitbox of
 * the move's side after its delay, hides it after its duration, then swaps in the move's
 * follow-ups for the combo window before restoring the defaults. The defaults come from the
 * character's combo tree in Start, which must run before any AttackStart.
 */
using System;
using System.Collections;
using VelviZa;
using UnityEngine;

public class AttackBehaviour : MonoBehaviour
{
    /// <summary>
    /// Raised by AttackHitDetector with the hitter and its last skill after a landed hit; starts as
    /// an empty delegate so it needs no null check.
    /// </summary>
    public static Action<Character, AttackMove> ShowCombo = (a,b)=>{ };

    private AttackMove defaultLeftAttack;
    private AttackMove defaultRightAttack;

    [SerializeField]
    private AttackMove currentLeftAttack;
    [SerializeField]
    private AttackMove currentRightAttack;

    private AttackMove lastUsedSkill;

    private Character character;
    private bool attackInProgress;
    private bool comboAvailable;
    /// <summary>
    /// The running Attack, kept so the next AttackStart can stop it.
    /// </summary>
    private IEnumerator attackRoutine;

    public bool AttackInProgress
    {
        get
        {
            return attackInProgress;
        }
        set
        {
            attackInProgress = value;
        }
    }

    public AttackMove CurrentLeftAttack
    {
        get
        {
            return currentLeftAttack;
        }
    }

    public AttackMove CurrentRightAttack
    {
        get
        {
            return currentRightAttack;
        }
    }

    public AttackMove DefaultLeftAttack
    {
        get
        {
            return defaultLeftAttack;
        }
    }

    public AttackMove DefaultRightAttack
    {
        get
        {
            return defaultRightAttack;
        }
    }

    /// <summary>
    /// Not set inside this class; AttackHitDetector reads it as the move that landed.
    /// </summary>
    public AttackMove LastUsedSkill
    {
        get
        {
            return lastUsedSkill;
        }
        set
        {
            lastUsedSkill = value;
        }
    }

    void Start()
    {
        character = GetComponentInChildren<Character>();

        defaultLeftAttack = character.characterInfo.ComboTree.mainLeftAttack;
        defaultRightAttack = character.characterInfo.ComboTree.mainRightAttack;

        currentLeftAttack = defaultLeftAttack;
        currentRightAttack = defaultRightAttack;

        // The defaults were already copied above, so a missing main attack leaves them null and
        // only this warning reports it.
        if (character.characterInfo.ComboTree.mainRightAttack == null || character.characterInfo.ComboTree.mainLeftAttack == null)
        {
            Debug.LogWarning("You should set up Main Attacks for " + character.characterInfo.ComboTree.name + " Combo Tree.");
        }
    }

    /// <summary>
    /// A side with no follow-up keeps its current move; a skill with only a LeftAttack changes the
    /// left input alone.
    /// </summary>
    private void SetNewComboAttacks(AttackMove skill)
    {
        if (skill.LeftAttack != null)
        {
            currentLeftAttack = skill.LeftAttack;
        }
        if (skill.RightAttack != null)
        {
            currentRightAttack = skill.RightAttack;
        }
    }

    private void RestoreDefaultAttacks()
    {
        currentLeftAttack = defaultLeftAttack;
        currentRightAttack = defaultRightAttack;
    }

    public void AttackStart(AttackMove skill)
    {
        // With too little stamina the call is ignored and costs nothing; at exactly the cost it
        // still fires.
        if (character.Stamina.CurrentStamina >= skill.CurrentAttackType.staminaCost)
        {
            // The attack before this one, still waiting in its combo window, stops here, so it
            // can't restore the defaults in the middle of this one's combo.
            if (attackRoutine != null)
                StopCoroutine(attackRoutine);
            attackRoutine = Attack(skill);
            StartCoroutine(attackRoutine);
        }
    }

    public void AttackEnd(AttackMove skill)
    {
        
    }

    private IEnumerator Attack(AttackMove skill)
    {
        attackInProgress = true;

        Hitbox hitbox = character.GetHitboxOfSide(skill.AttackSide);

        character.Stamina.SubtractStamina(skill.CurrentAttackType.staminaCost);

        float delay = skill.CurrentAttackType.delay;
        float duration = skill.CurrentAttackType.duration;
        float comboLinkTime = skill.CurrentAttackType.comboTime;

        yield return new WaitForSeconds(delay);

        if (hitbox != null)
        {
            hitbox.ShowCollider();
        }

        yield return new WaitForSeconds(duration);

        if (hitbox != null)
        {
            hitbox.HideCollider();
        }
        else
        {
            Debug.LogWarning("HitboxList does not contain any item with side = " + skill.AttackSide);
        }

        // Runs after the duration whether or not a hitbox was found.
        character.OnAttackEnd(skill.AttackSide);
        attackInProgress = false;

        comboAvailable = true;
        SetNewComboAttacks(skill);

        // Attacks started during this wait pick the combo moves and end this wait.
        yield return new WaitForSeconds(comboLinkTime);

        // Reached only if no later AttackStart stopped this coroutine during the window, so the
        // defaults return after comboLinkTime without input.
        RestoreDefaultAttacks();
        comboAvailable = false;
    }
}
