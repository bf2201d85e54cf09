/*
 * Drives the boxer's Animator from Character's calls: blend floats for movement, triggers for
 * attacks, dodges and hit reactions, and bools for block and KO. At Awake the controller is
 * wrapped in an override controller, so each attack can swap its own clip into one shared attack
 * state.
 */
using VelviZa;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
    protected AnimationClipOverrides clipOverrides;

    #region Private fields
    private Animator animator;
    private AnimatorOverrideController animatorOverrideController;
    #endregion

    #region Public inspector fields
    public SkinnedMeshRenderer gloves;
    public SkinnedMeshRenderer pants;
    #endregion

    #region Unity calls
    void Awake()
    {
        InitializeAnimator();
    }
    #endregion

    #region Initializers
    void InitializeAnimator()
    {
        animator = GetComponent<Animator>();
        // Wrapping the existing controller lets clips be replaced at runtime; clipOverrides holds
        // the current pairs of original and replacement clips to edit.
        animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
        animator.runtimeAnimatorController = animatorOverrideController;
        clipOverrides = new AnimationClipOverrides(animatorOverrideController.overridesCount);
        animatorOverrideController.GetOverrides(clipOverrides);
    }
    #endregion

    #region Public methods
    public void MoveHorizontal(float horizontalAxis)
    {
        if (animator != null)
        {
            // Input is scaled down by 1.5, so an axis of 1.5 reaches the blend value 1.
            animator.SetFloat("HorizontalAxis", horizontalAxis / 1.5f);
        }
    }

    public void MoveVertical(float verticalAxis)
    {
        if (animator != null)
        {
            animator.SetFloat("VerticalAxis", verticalAxis / 1.5f);
        }
    }

    public void Attack(AttackMove attackInfo)
    {
		Debug.Log(attackInfo.CurrentAttackType.clip.name);
        // Every attack plays through the state whose original clip is named UppercutR: the move's
        // clip goes there and is applied before the trigger fires.
        clipOverrides["UppercutR"] = attackInfo.CurrentAttackType.clip;
		animatorOverrideController.ApplyOverrides(clipOverrides);

        animator.SetTrigger("Attack");
    }

    public void BlockStart()
    {
        animator.SetBool("Block", true);
        // Layer 1 carries the guard; KO, hit reactions and block end set its weight back to 0.
        animator.SetLayerWeight(1, 1f);
    }

    public void KOStart() {
        animator.SetBool("Knock out", true);  

        animator.SetLayerWeight(1, 0f);
    }

	public void KOEnd()
	{
		animator.SetBool("Knock out", false);
    }

	public void BlockEnd()
    {
        animator.SetBool("Block", false);
		animator.SetLayerWeight(1, 0f);
    }

    public void Dodge()
    {
        animator.SetTrigger("Dodge");
    }

    public void OnGetHittedStart()
    {
        animator.SetTrigger("Hitted");
        animator.SetLayerWeight(1, 0f);
        // HitReactEnterExit clears the flag when the hit state ends; until then movement input
        // stays zeroed.
        GetComponentInParent<Character>().IsReceivingHit = true;
    }

    #endregion
}

public class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
{
    public AnimationClipOverrides(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// Looks up by original clip name. Getting an unknown name returns null, and setting one is
    /// ignored.
    /// </summary>
    public AnimationClip this[string name]
    {
        get { return this.Find(x => x.Key.name.Equals(name)).Value; }
        set
        {
            int index = this.FindIndex(x => x.Key.name.Equals(name));
            if (index != -1)
                this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
        }
    }
}
