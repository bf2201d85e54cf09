/*
 * Scales incoming damage by the unabsorbed share: at 30 percent absorbed, 50 damage becomes 35.
 */
using System;
using UnityEngine;

public class BlockBehaviour : MonoBehaviour 
{
    [SerializeField]
    [Range(0f,100f)]
    private float absorbDamagePercentage;

    public float Block(float damage)
    {
        return damage * ((100 - absorbDamagePercentage)*0.01f);
    }
}
