/*
 * Serializable description of one fist's hitbox that Character turns into a sphere collider.
 * CreateCollider finds the hand object if none is assigned, reuses or adds its SphereCollider and
 * applies the offset and radius. Show and Hide then toggle the collider and need CreateCollider to
 * have run first.
 */
using VelviZa;
using System;
using UnityEngine;

[Serializable]
public class Hitbox
{
    #region Inspector fields
    public GameObject hitboxHolder;
    public AttackSide attackSide;
    public float radius;
    public Vector3 offSet;
    #endregion

    #region Private fields
    private SphereCollider sphereCollider;
    private int damageMultiplier;
    #endregion

    #region Public methods
    public void CreateCollider(Character character)
    {
        if (hitboxHolder == null)
        {
            GetHolder(character);
        }

        SetUpCollider();
    }

    public void HideCollider()
    {
        sphereCollider.enabled = false;
    }

    public void ShowCollider()
    {
        sphereCollider.enabled = true;
    }
    #endregion

    #region Initializers
    void GetHolder(Character character)
    {
        AttackHitDetector[] detectors = character.GetComponentsInChildren<AttackHitDetector>();

        // Scans every AttackHitDetector; the last hand matching this side wins, and with no match
        // the holder stays unset.
        for (int i = 0; i < detectors.Length; i++)
        {
            if (detectors[i].BodyPart == BodyPart.HandLeft && attackSide == AttackSide.Left)
            {
                hitboxHolder = detectors[i].gameObject;
            }
            if (detectors[i].BodyPart == BodyPart.HandRight && attackSide == AttackSide.Right)
            {
                hitboxHolder = detectors[i].gameObject;
            }
        }
    }

    void SetUpCollider()
    {
        sphereCollider = hitboxHolder.gameObject.GetComponent<SphereCollider>();

        if (sphereCollider == null)
        {
            sphereCollider = hitboxHolder.gameObject.AddComponent<SphereCollider>();
        }

        // The center is measured in the holder's local space.
        sphereCollider.center = offSet;
        sphereCollider.radius = radius;
    }
    #endregion
}
