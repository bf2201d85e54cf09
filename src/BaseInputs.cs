/*
 * Abstract relay turning calls from a concrete input source into events that Character subscribes
 * to through its Inputs setter, so player and CPU controllers drive a boxer the same way.
 */
using VelviZa;
using System;
using UnityEngine;

public abstract class BaseInputs : MonoBehaviour
{
    /// <summary>
    /// Every event starts with an empty handler, so the raise methods can invoke it with no null
    /// check even when nothing is subscribed.
    /// </summary>
    public event Action<float> OnHorizontalMove = (a) => { };
    public event Action<float> OnVerticalMove = (a) => { };
    public event Action OnBlockStart = () => { };
    public event Action OnBlockEnd = () => { };
    public event Action<AttackSide, AttackType> OnAttack = (a, b) => { };
    public event Action OnDodgeStart = () => { };
    public event Action OnDodgeEnd = () => { };

    public void HorizontalMove(float value)
    {
        OnHorizontalMove(value);
    }

    public void VerticalMove(float value)
    {
        OnVerticalMove(value);
    }

    public void Attack(AttackSide side, AttackType type)
    {
        OnAttack(side, type);
    }

    public void BlockStart()
    {
        OnBlockStart();
    }

    public void BlockEnd()
    {
        OnBlockEnd();
    }

    public void DodgeStart()
    {
        OnDodgeStart();
    }

    public void DodgeEnd()
    {
        OnDodgeEnd();
    }
}
