/*
 * Describes punch combos as a graph of assets. Each AttackMove node holds timing, stamina and
 * damage data for a jab, hook and uppercut. It also links to left and right follow-up moves and
 * back to the move that triggers it. A ComboTree keeps the two opening moves and the list of all
 * nodes, drops null entries on validation, and unlinks a deleted node from every node's
 * follow-ups.
 */
using System.Collections.Generic;
using UnityEngine;


namespace VelviZa
{
    /// <summary>
    /// Plain serializable data for one attack type; the parameterless constructor serves the field
    /// initializers below.
    /// </summary>
    [System.Serializable]
    public class AttackTypeInfo {
        [SerializeField] public AnimationClip clip;
        public float delay;
        public float duration;
        public float comboTime;
        public float staminaCost;
        public float damage;

        public AttackTypeInfo(AnimationClip clip, float delay, float duration, float comboTime, float staminaCost, float damage) {
            this.clip = clip;
            this.delay = delay;
            this.duration = duration;
            this.comboTime = comboTime;
            this.staminaCost = staminaCost;
            this.damage = damage;
        }

        public AttackTypeInfo() {

        }
    }

    [System.Serializable]
    public class AttackMove : ScriptableObject
    {
        [HideInInspector]
        public Rect windowRect;
        Rect realRect;
        Rect windowRectCollapsed;
        Rect windowRectProperties;
        Rect showPropertiesButtonRect;
        string attackNameAux;

        bool leftAttackToogle;
        bool rightAttackToogle;

        [HideInInspector]
        public Rect leftAttackInputRect;
        [HideInInspector]
        public Rect rightAttackInputRect;

        bool showProperties;

        [SerializeField]
        private AttackMove leftAttack;

        [SerializeField]
        private AttackMove rightAttack;

        /// <summary>
        /// Unlike attackSide, this private field has no SerializeField, so Unity does not save it
        /// with the asset.
        /// </summary>
        private AttackType attackType;

        [HideInInspector]
        public ComboTree mytree;
        
        [SerializeField]
        private AttackSide attackSide;
        /// <summary>
        /// The move this one follows in a combo; CalculateComboStep walks these links back to the
        /// start.
        /// </summary>
        [SerializeField]
        private AttackMove attackTrigger;
        [SerializeField]
        private int comboStep;
        [Header("Main data")]
        [SerializeField]
        private string attackName = string.Empty;
        private AttackTypeInfo currentAttackType = new AttackTypeInfo();
        [Header("Attack Definitions")]
        [SerializeField]
        private AttackTypeInfo jabInfo = new AttackTypeInfo();
        [SerializeField]
        private AttackTypeInfo hookInfo = new AttackTypeInfo();
        [SerializeField]
        private AttackTypeInfo uppercutInfo = new AttackTypeInfo();

        public string AttackName { get { return attackName; } set { attackName = value; } }
        public int ComboStep { get { return comboStep; } }
        public AttackSide AttackSide { get { return attackSide; } set { attackSide = value; } }
        public AttackMove AttackTrigger { get { return attackTrigger; } set { attackTrigger = value; } }
        public AttackType AttackType { get { return attackType; } set { attackType = value; } }
        public AttackTypeInfo JabInfo { get { return jabInfo; } }
        public AttackTypeInfo HookInfo { get { return hookInfo; } }
        public AttackTypeInfo UppercutInfo { get { return uppercutInfo; } }
        public AttackTypeInfo CurrentAttackType { get { return currentAttackType; } set { currentAttackType = value; } }
        public AttackMove LeftAttack { get { return leftAttack; } set { leftAttack = value; } }
        public AttackMove RightAttack { get { return rightAttack; } set { rightAttack = value; } }

        /// <summary>
        /// Replaces the three attack definitions with fresh empty instances, discarding their clips
        /// and numbers.
        /// </summary>
        public void ResetMe()
        {
            jabInfo = new AttackTypeInfo();
            hookInfo = new AttackTypeInfo();
            uppercutInfo = new AttackTypeInfo();
        }

        /// <summary>
        /// Counts the moves from this one back along attackTrigger, itself included. With no
        /// trigger the step is 1. With a trigger A whose own trigger is null, the loop steps to
        /// null (1), then stops on null (2), giving 2. The chain must end in null for the loop to
        /// stop.
        /// </summary>
        public void CalculateComboStep()
        {
            comboStep = 0;
            bool finished = false;
            AttackMove aux = attackTrigger;
            if (aux != null)
            {

                while (!finished)
                {
                    if (aux != null)
                    {
                        aux = aux.attackTrigger;
                    }
                    else
                    {
                        finished = true;
                    }

                    comboStep++;
                }
            }
            else
            {
                comboStep = 1;
            }


        }

        /// <summary>
        /// Copies each attack definition into a new AttackTypeInfo, so clone and source can be
        /// edited separately, though both still point to the same clip asset. Follow-up links,
        /// trigger and attack type are not copied.
        /// </summary>
        public void CloneSetUp(Rect WindowRect, string AttackName, AttackSide AttackSide, AttackTypeInfo JabInfo, AttackTypeInfo HookInfo,AttackTypeInfo UppercutInfo)
        {
         
            this.windowRect = WindowRect;
            this.attackName = AttackName;
            this.attackSide = AttackSide;
            this.jabInfo = new AttackTypeInfo(JabInfo.clip, JabInfo.delay, JabInfo.duration, JabInfo.comboTime, JabInfo.staminaCost, JabInfo.damage);
            this.hookInfo = new AttackTypeInfo(HookInfo.clip, HookInfo.delay, HookInfo.duration, HookInfo.comboTime, HookInfo.staminaCost, HookInfo.damage);
            this.uppercutInfo = new AttackTypeInfo(UppercutInfo.clip, UppercutInfo.delay, UppercutInfo.duration, UppercutInfo.comboTime, UppercutInfo.staminaCost, UppercutInfo.damage);
        }

        /// <summary>
        /// Sets each toggle to whether the matching follow-up link is set.
        /// </summary>
        void CheckToogles()
        {
            if (leftAttack == null)
            {
                leftAttackToogle = false;
            }
            else
            {
                leftAttackToogle = true;
            }
            if (rightAttack == null)
            {
                rightAttackToogle = false;
            }
            else
            {
                rightAttackToogle = true;
            }
        }
    }

    [System.Serializable]
    [CreateAssetMenu(menuName = "ComboTree", fileName = "newComboTree")]
    public class ComboTree : ScriptableObject
    {
        public AttackMove mainLeftAttack;
        public AttackMove mainRightAttack;
        public List<AttackMove> attacks = new List<AttackMove>();
        /// <summary>
        /// Static, so one value is shared by every ComboTree.
        /// </summary>
        public static float zoom = 1;

        /// <summary>
        /// Unity calls this in the editor on load and after inspector edits. Walking backwards
        /// keeps RemoveAt from shifting entries not yet visited.
        /// </summary>
        public void OnValidate()
        {
            for (int i = attacks.Count - 1; i >= 0; i--)
            {
                if (attacks[i] == null)
                {
                    attacks.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Clears only follow-up links that point to the deleted move; the two opening moves,
        /// triggers and the list entry itself are left as they are.
        /// </summary>
        public void ClearNodeCurves(AttackMove deletedMove) {

            foreach (var item in attacks) {
                if(item.LeftAttack == deletedMove) {
                    item.LeftAttack = null;
                }
                if(item.RightAttack == deletedMove) {
                    item.RightAttack = null;
                }
            }
        }
    }
}
