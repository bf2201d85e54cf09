/*
 * Detects hits between body-part colliders: another fighter's hand entering this fighter's hitbox,
 * or this fighter's hand touching a punching bag. On a fighter hit it clears the attacker's
 * attacking state, hides all of the defender's hitboxes, applies the attacker's last skill to the
 * defender, spawns an effect and a sound, and counts the hit for the round summary. Either case
 * ends by raising AttackBehaviour.ShowCombo for whoever landed the hit.
 */
using UnityEngine;

public class AttackHitDetector : MonoBehaviour
{
    [SerializeField]
    private BodyPart bodyPart;

    public BodyPart BodyPart
    {
        get
        {
            return bodyPart;
        }
    }

    /// <summary>
    /// Only the left and right hands can land hits.
    /// </summary>
    public bool IsAttackingPart
    {
        get
        {
            return bodyPart == BodyPart.HandLeft || bodyPart == BodyPart.HandRight;
        }
    }

    /// <summary>
    /// Runs on the hitbox that was struck. The attacking part belongs to the other collider's
    /// character, and this hitbox's owner takes the hit.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        AttackHitDetector attackHitDetector = other.GetComponent<AttackHitDetector>();
        Character otherCharacter = other.GetComponentInParent<Character>();
        Character ownCharacter = GetComponentInParent<Character>();

        Character hitter = null;

        //ATTACK
        if (attackHitDetector != null && otherCharacter.IsAttacking && attackHitDetector.IsAttackingPart)
        {
            // While this is false, further contacts from the same attacker fail the check above.
            otherCharacter.IsAttacking = false;

            if (ownCharacter != null)
            {
                for (int i = 0; i < ownCharacter.HitboxesList.Count; i++)
                {
                    ownCharacter.HitboxesList[i].HideCollider();
                }

                ownCharacter.ReceiveHit(otherCharacter.Attack.LastUsedSkill);

                GameObject hitEffect = Instantiate(GameManager.Instance.hitEffect);
                hitEffect.transform.position = transform.position;
                // The effect is destroyed after 1 second and the sound after 0.3 seconds.
                Destroy(hitEffect, 1f);

                if (GameManager.Instance.SavedData.soundOn)
                {
                    GameObject hitSound = Instantiate(GameManager.Instance.hitSound);
                    hitSound.transform.position = transform.position;
                    Destroy(hitSound, 0.3f);
                }

                hitter = otherCharacter;

                //fight data for summary
                if (FightManager.fightType != FightType.Tutorial)
                {
                    if (otherCharacter.IsPlayable)
                    {
                        FightManager.me.currentRound.playerSuccessHits++;
                    }
                    else
                    {
                        FightManager.me.currentRound.enemySuccessHits++;
                    }
                }
            }
        }


        //PUNCHING BAG
        if (other.gameObject.tag == "Bag" && IsAttackingPart)
        {
            Debug.Log("hitBag");
            other.gameObject.GetComponent<Rigidbody>().AddForce(-transform.right * 500, ForceMode.Impulse);

            for (int i = 0; i < ownCharacter.HitboxesList.Count; i++)
            {
                ownCharacter.HitboxesList[i].HideCollider();
            }

            GameObject bagHitEffect = Instantiate(BoxingBagSceneManager.me.hitEffect);
            bagHitEffect.transform.position = transform.position;
            Destroy(bagHitEffect, 1f);

            if (GameManager.Instance.SavedData.soundOn)
            {
                GameObject bagHitSound = Instantiate(BoxingBagSceneManager.me.hitSound);
                bagHitSound.transform.position = transform.position;
                Destroy(bagHitSound, 0.3f);
            }

            BoxingBagSceneManager.me.AddHitOnTarget(ownCharacter.Attack.LastUsedSkill);
            hitter = ownCharacter;
        }

        // Stays null when neither case matched, so no combo is shown.
        if (hitter != null)
        {
            AttackBehaviour.ShowCombo(hitter, hitter.Attack.LastUsedSkill);
        }
    }
}
