/*
 * Boxer controller that forwards events from whichever BaseInputs it is given to its movement,
 * attack, block and dodge components and to its CharacterAnimator. Awake sizes health and stamina
 * from characterInfo and saved data, and Start gathers the other child components and builds the
 * fist hitboxes. ReceiveHit subtracts damage and adds unblocked damage to a running total, which a
 * coroutine clears every six seconds. When that total reaches a threshold that shrinks with each
 * knockout, the boxer is knocked out and its input is stopped until the static LauchKOend restores
 * it.
 */
using VelviZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MovementBehaviour),typeof(Rigidbody))]
public class Character : MonoBehaviour
{    
    /// <summary>
    /// Static, so one subscription hears KO start, KO end and blocked hits from every boxer; the
    /// empty lambdas let them be invoked without a null check.
    /// </summary>
    public static Action<Character> OnKOstart = (a) => { };
    public static Action<Character> OnKOend = (a) => { };
    public static Action<Character> OnHitBlocked = (a) => { };

    #region Inspector fields
    public bool boxingBagTraining;
    public CharacterInfo characterInfo;
    /// <summary>
    /// Base unblocked damage within one six-second window that causes a KO; HealthSetUp overwrites
    /// the inspector value with a quarter of maximum health.
    /// </summary>
    public int maxKODamage;
    [SerializeField]
    bool isPlayable = false;
    /// <summary>
    /// KOs taken so far; each one lowers the KO threshold in ReceiveHit by 3.
    /// </summary>
    [SerializeField]
    int numberOfKO = 0;
    [SerializeField]
    List<Hitbox> hitboxesList = new List<Hitbox>();
    #endregion

    #region Properties
    public bool IsPlayable
    {
        get
        {
            return isPlayable;
        }

        set
        {
            isPlayable = value;
        }
    }

    public bool IsAttacking
    {
        get { return isAttacking; }
        internal set { isAttacking = value; }
    }

    public bool IsBlocking
    {
        get { return isBlocking; }
        internal set { isBlocking = value; }
    }

    public bool IsReceivingHit
    {
        get { return isReceivingHit; }
        internal set { isReceivingHit = value; }
    }

    public int NumberOfKO
    {
        get { return numberOfKO; }
        internal set { numberOfKO = value; }
    }

    public bool IsKO
    {
        get { return isKO; }
        internal set { isKO = value; }
    }

    public Character Enemy
    {
        get
        {
            return enemy;
        }

        set
        {
            enemy = value;
        }
    }

    public BaseInputs Inputs
    {
        get
        {
            return playerInputs;
        }

        set
        {
            // The old source is unsubscribed first, so two sources never drive the boxer at once;
            // assigning null only detaches.
            if (playerInputs != null)
            {
                playerInputs.OnHorizontalMove -= OnHorizontalMoved;
                playerInputs.OnVerticalMove -= OnVerticalMoved;
                playerInputs.OnAttack -= OnAttacked;
                playerInputs.OnBlockStart -= OnBlockStarted;
                playerInputs.OnBlockEnd -= OnBlockEnded;
                playerInputs.OnDodgeStart -= OnDodgeStarted;
                playerInputs.OnDodgeEnd -= OnDodgeEnded;
            }

            playerInputs = value;

            if (playerInputs != null)
            {
                playerInputs.OnHorizontalMove += OnHorizontalMoved;
                playerInputs.OnVerticalMove += OnVerticalMoved;
                playerInputs.OnAttack += OnAttacked;
                playerInputs.OnBlockStart += OnBlockStarted;
                playerInputs.OnBlockEnd += OnBlockEnded;
				playerInputs.OnDodgeStart += OnDodgeStarted;
				playerInputs.OnDodgeEnd += OnDodgeEnded;
			}
        }
    }

    public List<Hitbox> HitboxesList
    {
        get
        {
            return hitboxesList;
        }
        
    }

    public HealthBehaviour Health
    {
        get
        {
            return health;
        }
        
    }

    public StaminaBehaviour Stamina
    {
        get
        {
            return stamina;
        }
        
    }

    public MovementBehaviour Movement
    {
        get
        {
            return movement;
        }

        
    }

    public AttackBehaviour Attack
    {
        get
        {
            return attack;
        }
        
    }

    public BlockBehaviour Block
    {
        get
        {
            return block;
        }
        
    }

    public DodgeBehaviour Dodge
    {
        get
        {
            return dodge;
        }

    }
    #endregion

    #region Private fields
    bool isAttacking = false;
    bool isBlocking = false;
    bool isReceivingHit = false;
    bool isKO = false;
    BaseInputs playerInputs;
    Character enemy;
    float damageForKO = 0;
    private MovementBehaviour movement;
    private AttackBehaviour attack;
    private HealthBehaviour health;
    private StaminaBehaviour stamina;
    private DodgeBehaviour dodge;
    private BlockBehaviour block;
    private CharacterAnimator characterAnimator;
    #endregion

    #region Unity calls
    /// <summary>
    /// Health and stamina are sized here, before Start gathers the other components and starts the
    /// KO-window coroutine.
    /// </summary>
    void Awake()
    {
        HealthSetUp();
        StaminaSetUp();
    }

    void Start()
    {
        GetCharacterComponents();
        SetUpHitBoxes();
        StartCoroutine(CheckForKO());
    }
	/// <summary>
	/// Hooked to health.OnDie in HealthSetUp. Setting the count to 4 before ForceKO adds one leaves
	/// it at 5; if the boxer is already down, ForceKO does nothing and the count stays 4.
	/// </summary>
	void OnDie()
	{
        numberOfKO = 4;
		ForceKO();
	}
	void Update()
    {
        // Turning toward the opponent pauses while knocked out.
        if (!isKO)
        {
            OrientCharacter();
        }
    }
    #endregion

    #region Public methods
    public Hitbox GetHitboxOfSide(AttackSide side)
    {
        // First hitbox on that side, or null when none is listed.
        return hitboxesList.Find((hitbox) => hitbox.attackSide == side);
    }

    public void SetUpHitBoxes()
    {
        foreach (Hitbox hitbox in hitboxesList)
        {
            hitbox.CreateCollider(this);
            // Each collider starts disabled and stays off until Hitbox.ShowCollider enables it.
            hitbox.HideCollider();
        }
    }
    #endregion

    #region Initializers
    void GetCharacterComponents()
    {
        attack = gameObject.GetComponentInChildren<AttackBehaviour>();
        movement = gameObject.GetComponentInChildren<MovementBehaviour>();

        // A playable boxer gains 0.15 move speed per Agility point, e.g. Agility 4 adds 0.6 on top
        // of the component's own speed.
        if (isPlayable)
        {
            movement.MoveSpeed += (0.15f * characterInfo.Agility);
        }

        characterAnimator = gameObject.GetComponentInChildren<CharacterAnimator>();
        block = gameObject.GetComponentInChildren<BlockBehaviour>();
        dodge = gameObject.GetComponentInChildren<DodgeBehaviour>();
    }

    void HealthSetUp()
    {
        health = gameObject.GetComponentInChildren<HealthBehaviour>();

        // Versus and Story add 50 health per prestige level and Survival 50 per current round,
        // e.g. prestige 3 gives 150; other fight types add nothing. Only the non-playable boxer
        // gets this bonus; the playable one gets 25 per stat point derived from endurance
        // experience instead.
        int skillBonus = 0;
        int playerStatBonus = 0;

        if (FightManager.fightType == FightType.Versus)
        {
            skillBonus = GameManager.Instance.SavedData.prestige * 50;
        }
        if (FightManager.fightType == FightType.Story)
        {
            skillBonus = GameManager.Instance.SavedData.prestige * 50;
        }
        if (FightManager.fightType == FightType.Survival)
        {
            skillBonus = (GameManager.Instance.SavedData.currentSurvivalRound * 50);
        }

         playerStatBonus = ( GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.enduranceExpirience))*25;
        

        if (health != null)
        {
            if (!IsPlayable)
            {
                health.MaximumHealth = characterInfo.MaximumHealth + skillBonus;

            }
            else
            {
                health.MaximumHealth = characterInfo.MaximumHealth + playerStatBonus;
            }
            health.CurrentHealth = health.MaximumHealth;
            health.RegenerationPerSecond = characterInfo.HealthRegeneration;

            // The int cast truncates: 402 maximum health gives 100.5, stored as 100.
            maxKODamage = (int)(0.25f * health.MaximumHealth);
            Debug.Log(maxKODamage);
                health.OnDie += OnDie;
        }
        else
        {
            Debug.LogWarning("You should attach HealthBehaviour to character: " + name);
        }
    }

    void StaminaSetUp()
    {
        stamina = gameObject.GetComponentInChildren<StaminaBehaviour>();

        if (stamina != null)
        {
            stamina.MaximumStamina = characterInfo.MaximumStamina;
            // For example, Endurance 6 adds 30 to the maximum.
            if (IsPlayable)
            {
                // The extra stamina raises the maximum, and SetStamina below fills to it.
                stamina.MaximumStamina += (5 * characterInfo.Endurance);
            }
            stamina.SetStamina(stamina.MaximumStamina);
            stamina.RegenerationPerSecond = characterInfo.StaminaRegeneration;
        }
        else
        {
            Debug.LogWarning("You should attach StaminaBehaviour to character: " + name);
        }
    }
    #endregion

    #region Hit and KO systems
    /// <summary>
    /// Counts hits received, by type, only in the tutorial; hooks are split by side, with any side
    /// other than Left counted as right.
    /// </summary>
    void CheckAttackTypeForTutorial(AttackMove attack)
    {

        if (FightManager.fightType == FightType.Tutorial)
        {
            if (attack.AttackType == AttackType.Jab)
            {
                TutorialManager.jabs += 1;
            }
            if (attack.AttackType == AttackType.Hook)
            {
               if(attack.AttackSide == AttackSide.Left)
                {
                    TutorialManager.leftCrochettes += 1;
                }
                else
                {
                    TutorialManager.rightCrochettes += 1;
                }
            }
            if (attack.AttackType == AttackType.Uppercut)
            {
                TutorialManager.uppercuts += 1;
            }
        }
    }
    /// <summary>
    /// The move landed on this boxer, so this boxer's enemy is the attacker and it is the
    /// attacker's Strength that gets added.
    /// </summary>
    public void ReceiveHit(AttackMove attack)
    {
        
        CheckAttackTypeForTutorial(attack);

    
        // Blocked damage goes through block.Block and its result is subtracted; the CPU boxer also
        // takes the attacker's Strength on top of the move damage. Blocked damage never counts
        // toward the KO total. In the tutorial nothing is subtracted and only the player's block
        // is recorded.
        if (isBlocking)
        {
            if(FightManager.fightType != FightType.Tutorial)
            {
                if (!isPlayable)
                {
                    health.SubtractHealth(block.Block(attack.CurrentAttackType.damage + enemy.characterInfo.Strength));
                }
                else
                {
                    health.SubtractHealth(block.Block(attack.CurrentAttackType.damage));
                }
            }
            else
            {
                if (isPlayable)
                {
                    TutorialManager.blockedHit = true;
                }
            }
            
            OnHitBlocked(this);
        }
        else
        {
            // E.g. a 10-damage move from an attacker with Strength 3 costs the CPU 13 and the
            // player 10. The amount is added to damageForKO even in the tutorial, where health
            // stays untouched.
            float finalAttack = 0;
            if (!isPlayable)
            {
                finalAttack = attack.CurrentAttackType.damage + enemy.characterInfo.Strength;
            }
            else
            {
                finalAttack = attack.CurrentAttackType.damage;
            }
            if(FightManager.fightType != FightType.Tutorial)
            {
                 health.SubtractHealth(finalAttack);
            }
            damageForKO += finalAttack;          
        }
        // The threshold is maxKODamage plus 2 per prestige level (per round in Survival) minus 3
        // per earlier KO. Example: maxKODamage 100, prestige 5 and one earlier KO give 100 + 10 -
        // 3 = 107, so 107 damage inside the current window knocks the boxer down. Other fight
        // types add no bonus.
        if(FightManager.fightType != FightType.Tutorial)
        {
            int skillBonus = 0;

            if (FightManager.fightType == FightType.Versus)
            {
                skillBonus = 2 * GameManager.Instance.SavedData.prestige - numberOfKO*3;
            }
            if (FightManager.fightType == FightType.Story)
            {
                skillBonus = 2 * GameManager.Instance.SavedData.prestige - numberOfKO*3;

            }
            if (FightManager.fightType == FightType.Survival)
            {
                skillBonus = 2 * GameManager.Instance.SavedData.currentSurvivalRound - numberOfKO*3;
            }

            if (damageForKO < maxKODamage + skillBonus)
            {
                // Below the threshold only the hit reaction plays, and it also freezes movement
                // input.
                characterAnimator.OnGetHittedStart();
            }
            else
            {
                // A KO starts only while neither boxer is down; a hit past the threshold while the
                // opponent is down plays no reaction at all. The running total is reset, so the
                // next KO needs the full threshold again.
                if (!isKO && !enemy.isKO)
                {
                    damageForKO = 0;
                    numberOfKO++;
                    isKO = true;
                    OnKOstart(this);
                    // The CPU is halted through the object named CpuInputs, and the player's input
                    // object is deactivated so its events stop; each side also raises its KO count
                    // for the round.
                    if (!isPlayable)
                    {
                        FightManager.me.currentRound.enemyKOnumber++;
                        GameObject.Find("CpuInputs").GetComponent<CPUInputs>().StopCpu();
                    }
                    else
                    {
                        playerInputs.gameObject.SetActive(false);
                        FightManager.me.currentRound.playerKOnumber++;
                    }

                    characterAnimator.KOStart();
                }
            }
        }
        else if(isPlayable)//tutorial
        {
            // Tutorial hits matter only to the player: TutorialManager.ko chooses between a hit
            // reaction and a staged KO that neither resets damageForKO nor touches round
            // statistics.
            if (!TutorialManager.ko)
            {
                characterAnimator.OnGetHittedStart();
            }
            else//fake KO
            {
                numberOfKO++; 
                isKO = true;
                OnKOstart(this);
                if (!isPlayable)
                {
                    GameObject.Find("CpuInputs").GetComponent<CPUInputs>().StopCpu();
                }
                else
                {
                    playerInputs.gameObject.SetActive(false);
                }
                characterAnimator.KOStart(); 
            }
        }

    }

    public void ForceKO()
    {
        // KO without a damage check, used by OnDie and by CharacterInstantiator. It ignores the
        // opponent's state, so both boxers can be down together, but it does nothing if this one
        // already is.
        if (!isKO)
        {
            damageForKO = 0;
            numberOfKO++;
            isKO = true;
            OnKOstart(this);
            if (!isPlayable)
            {
                FightManager.me.currentRound.enemyKOnumber++;
                GameObject.Find("CpuInputs").GetComponent<CPUInputs>().StopCpu();
            }
            else
            {
                FightManager.me.currentRound.playerKOnumber++;
                playerInputs.gameObject.SetActive(false);
            }
            characterAnimator.KOStart();
        }
    }

    #endregion

    #region Move controls
    void OnHorizontalMoved(float value)
    {
        // While an attack or hit reaction is in progress the axis becomes 0, so the boxer and its
        // animation halt instead of holding the last input.
        Movement.MoveHorizontal((IsAttacking || IsReceivingHit) ? 0 : value);
        characterAnimator.MoveHorizontal((IsAttacking || IsReceivingHit) ? 0 : value);
    }

    void OnVerticalMoved(float value)
    {
        Movement.MoveVertical((IsAttacking || IsReceivingHit) ? 0 : value);
        characterAnimator.MoveVertical((IsAttacking || IsReceivingHit) ? 0 : value);
    }
    #endregion

    #region Attack controls
    void OnAttacked(AttackSide side, AttackType type)
    {
        // Ignored while an attack is in progress. The side picks the equipped move and the type
        // picks which of its three infos becomes current; the move is then started and animated.
        if (!attack.AttackInProgress)
        {
            isAttacking = true;

            if (side == AttackSide.Left)
            {
                attack.LastUsedSkill = attack.CurrentLeftAttack;
            }
            if (side == AttackSide.Right)
            {
                attack.LastUsedSkill = attack.CurrentRightAttack;
            }

            if (type == AttackType.Jab)
            {
                attack.LastUsedSkill.CurrentAttackType = attack.LastUsedSkill.JabInfo;
            }
            if (type == AttackType.Hook)
            {
                attack.LastUsedSkill.CurrentAttackType = attack.LastUsedSkill.HookInfo;
            }
            if (type == AttackType.Uppercut)
            {
                attack.LastUsedSkill.CurrentAttackType = attack.LastUsedSkill.UppercutInfo;
            }

            attack.LastUsedSkill.AttackType = type;

            attack.AttackStart(attack.LastUsedSkill);
            characterAnimator.Attack(attack.LastUsedSkill);

            // Thrown attacks are counted, not landed ones: in the punching-bag tally during
            // training, or in the current round's player or enemy totals outside the tutorial.
            if (boxingBagTraining)
            {
                BoxingBagSceneManager.me.AddHit();
            }
            else
            {
                if(FightManager.fightType != FightType.Tutorial)
                {
                    if (IsPlayable)
                    {
                        FightManager.me.currentRound.playerTotalHits++;
                    }
                    else
                    {
                        FightManager.me.currentRound.enemyTotalHits++;
                    }
                }
            }

        }

    }

    public void OnAttackEnd(AttackSide side)
    {
        // Clearing the flag releases the movement freeze; the move equipped on that side is ended.
        isAttacking = false;
        attack.AttackEnd(side == AttackSide.Left ? attack.CurrentLeftAttack : attack.CurrentRightAttack);
    }

    void OnBlockStarted()
    {
        // ReceiveHit reads this flag at impact time, so a hit is blocked only while the block is
        // held.
        isBlocking = true;
        characterAnimator.BlockStart();
    }

    void OnBlockEnded()
    {
        isBlocking = false;
        characterAnimator.BlockEnd();
    }

    void OnDodgeStarted()
    {

        movement.Dodge();
        characterAnimator.Dodge();

        if (FightManager.fightType == FightType.Tutorial)
        {
            TutorialManager.dodge = true;
        }
        
    }

    void OnDodgeEnded()
    {

    }

    void OrientCharacter()
    {
        Vector3 toEnemy = enemy.transform.position - transform.position;
        // Height difference is dropped so the boxer turns only around the vertical axis.
        toEnemy.y = 0;
        Quaternion orientation = Quaternion.LookRotation(toEnemy);
        // Slerp by deltaTime covers that fraction of the remaining angle each frame, about 1/60 at
        // 60 fps, so the turn eases in rather than snapping.
        transform.rotation = Quaternion.Slerp(transform.rotation, orientation, Time.deltaTime);
    }

    /// <summary>
    /// Because the total is cleared every six seconds from Start, a KO needs the threshold damage
    /// inside one window; the windows are fixed in time and do not start at the first hit.
    /// </summary>
    IEnumerator CheckForKO()
    {
        while (true)
        {
            damageForKO = 0;
            yield return new WaitForSeconds(6.0f);
        }
    }

    /// <summary>
    /// Clears the boxer's KO flag and animation, restarts the CPU found by name and reactivates
    /// this boxer's input object whichever side it is on, then raises OnKOend.
    /// </summary>
    public static void LauchKOend(Character character)
    {
        character.isKO = false;
        character.characterAnimator.KOEnd();
        GameObject.Find("CpuInputs").GetComponent<CPUInputs>().StartCpu();
        // enable input... 
        character.playerInputs.gameObject.SetActive(true);
        OnKOend(character);
    }
    #endregion
}
