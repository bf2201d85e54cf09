/*
 * Drives the battle HUD: health and stamina bars, combo and block messages, the 40-second round
 * clock, cheerleader round intros and the knockout count. It listens to static events raised by
 * AttackBehaviour, Character, HealthBehaviour and StaminaBehaviour while enabled, and routes each
 * one to the left side when the character IsPlayable and to the right side otherwise. Start finds
 * the objects named Player and Enemy and fills both sides from their characterInfo. A knockdown
 * raises OnKOStart, which shows the KO panel and starts one count coroutine; OnKOEnd stops that
 * count once neither fighter is down, and the round clock pauses whenever the KO panel is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VelviZa;

public class CustomBattleGUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance so other code can reach the HUD without a reference.
    /// </summary>
    public static CustomBattleGUI me;

    [Header("Left-Side Elements")]
    [SerializeField] private Image leftSidePanel;
    [SerializeField] private Image player1HealthBar;
    [SerializeField] private Image player1StaminaBar;
    [SerializeField] private Image player1Portrait;
    [SerializeField] private GameObject player1PortraitKO;
    [SerializeField] private TextMeshProUGUI player1CharacterName;
    [SerializeField] private TextMeshProUGUI player1ComboAttack;
    [SerializeField] private TextMeshProUGUI player1Block;

    [Header("Right-Side Elements")]
    [SerializeField] private Image rightSidePanel;
    [SerializeField] private Image player2HealthBar;
    [SerializeField] private Image player2StaminaBar;
    [SerializeField] private Image player2Portrait;
    [SerializeField] private GameObject player2PortraitKO;
    [SerializeField] private TextMeshProUGUI player2CharacterName;
    [SerializeField] private TextMeshProUGUI player2ComboAttack;
    [SerializeField] private TextMeshProUGUI player2Block;

    [Header("Round Elements")]
    [SerializeField] private Image roundCountDownPanel;
    [SerializeField] private TextMeshProUGUI roundTitle;
    [SerializeField] private TextMeshProUGUI roundCountDown;
    [SerializeField] private CheerLeader[] cheerLeaders;

    [Header("KO Elements")]
    [SerializeField] private GameObject panelKO;
    /// <summary>
    /// True from the first knockdown until both fighters are up again; it keeps a second knockdown
    /// from starting another count.
    /// </summary>
    private bool counting;
    [SerializeField] private GameObject playerBehaviourKO;
    [SerializeField] private GameObject foeBehaviourKO;
    [SerializeField] private GameObject handlerKO;
    [SerializeField] private TextMeshProUGUI countdownKO;
    /// <summary>
    /// Number of fighters currently down; the count coroutine checks it after each wait and quits
    /// when it reaches zero.
    /// </summary>
    private int charactersInKO = 0;
    [SerializeField] private RectTransform leftMargin;
    [SerializeField] private RectTransform rightMargin;
    [SerializeField] private RectTransform handler;

    [SerializeField] private Button cameraViewButton;
    [SerializeField] private GameObject koSound;

    [SerializeField] private GameObject battleStats;

    [Header("Pause Elements")]
    [SerializeField] private Button pauseButton;

    [Header("Camera Control")]
    [SerializeField] private CameraController cam;
    private CharacterInfo playerInfo;
    private CharacterInfo enemyInfo;
    private Character player;
    private Character enemy;
    private float elapsedRoundTime;
    /// <summary>
    /// Seconds left in the round; RoundCountDown resets it to 40 at each round start.
    /// </summary>
    private float roundTimer = 40;

    [SerializeField] private GameObject fadeTransition;

    public CharacterInfo PlayerInfo => playerInfo;
    public CharacterInfo EnemyInfo => enemyInfo;
    public Character Player => player;
    public Character Enemy => enemy;
    public GameObject BattleStats => battleStats;
    public JoystickController joystick;

    public IEnumerator countDownCor;
    /// <summary>
    /// Ticks left in the KO count, from 10 down to 0; the on-screen number is 10 - timer.
    /// </summary>
    public int timer;

    private void OnEnable()
    {
        AttackBehaviour.ShowCombo += ShowCombo;
        Character.OnHitBlocked += OnHitBlocked;
        HealthBehaviour.OnHealthRatioChange += SetHealthBar;
        StaminaBehaviour.OnStaminaRatioChange += SetStaminaBar;
        Character.OnKOstart += OnKOStart;
        Character.OnKOend += OnKOEnd;
    }
    private void OnDisable()
    {
        AttackBehaviour.ShowCombo -= ShowCombo;
        Character.OnHitBlocked -= OnHitBlocked;
        HealthBehaviour.OnHealthRatioChange -= SetHealthBar;
        StaminaBehaviour.OnStaminaRatioChange -= SetStaminaBar;
        Character.OnKOstart -= OnKOStart;
        Character.OnKOend -= OnKOEnd;
    }

    private void Awake()
    {
        me = this;
    }

    private void Start()
    {
        GameManager.Instance.TurnMusic(GameManager.Instance.SavedData.musicOn);

        // The scene must contain objects named exactly Player and Enemy carrying a Character, and
        // their info must be read before StartSetUp uses it.
        player = GameObject.Find("Player").GetComponent<Character>();
        enemy = GameObject.Find("Enemy").GetComponent<Character>();

        playerInfo = player.characterInfo;
        enemyInfo = enemy.characterInfo;

        StartSetUp();
    }

    void StartSetUp()
    {
        panelKO.SetActive(false);
        playerBehaviourKO.SetActive(false);
        foeBehaviourKO.SetActive(false);

        foreach (CheerLeader cheer in cheerLeaders)
        {
            cheer.gameObject.SetActive(false);
        }

        player1ComboAttack.gameObject.SetActive(false);
        player1Block.gameObject.SetActive(false);

        player1CharacterName.text = playerInfo.Name;

        if (FightManager.fightType == FightType.Tutorial)
        {
            player1CharacterName.text = "Robert Schyvozky";
        }

        player1Portrait.sprite = playerInfo.Portrait;
        player1PortraitKO.SetActive(false);

        player2ComboAttack.gameObject.SetActive(false);
        player2Block.gameObject.SetActive(false);

        player2CharacterName.text = enemyInfo.Name;

        player2Portrait.sprite = enemyInfo.Portrait;
        player2PortraitKO.SetActive(false);

        roundTitle.text = "Round: 1";
        roundCountDown.text = "40.00 ''";

        // Uses the object named Main Camera when no CameraController was assigned in the
        // Inspector.
        if (cam == null)
            cam = GameObject.Find("Main Camera").GetComponent<CameraController>();
    }

    public void OnCameraViewClick()
    {
        // Cycles the camera position 0 → 1 → 2 → 0 on each click.
        if (cam.positionNumber == 2)
        {
            cam.positionNumber = 0;
            return;
        }
        cam.positionNumber += 1;
    }

    private void SetHealthBar(float health, Character character)
    {
        // The health value is used directly as the fill amount, so it is expected as a ratio, e.g.
        // 0.25 fills a quarter of the bar.
        if (character.IsPlayable)
            player1HealthBar.fillAmount = health;
        else
            player2HealthBar.fillAmount = health;

    }
    private void SetStaminaBar(float stamina, Character character)
    {
        if (character.IsPlayable)
            player1StaminaBar.fillAmount = stamina;
        else
            player2StaminaBar.fillAmount = stamina;
    }

    private void OnRoundEnd()
    {
        Debug.Log("set");
    }

    private void OnRoundStart()
    {
        Debug.Log("set");
    }

    private void OnFigthEnd()
    {
        Debug.Log("set");
    }

    private void OnKOStart(Character character)
    {
        // The counter goes up before the count starts, so the coroutine sees the fighter as down
        // from its first tick.
        charactersInKO++;
        if (character.IsPlayable)
            SetUpPlayerKO();
        else
            SetUpFoeKO();

        // countDownCor is made and started only when no count is running, so a second knockdown
        // does not restart the count and the running one can still be stopped.
        if(!counting)
        {
            countDownCor = CountDownKO(character);
            if (FightManager.fightType != FightType.Tutorial)
                StartCoroutine(countDownCor);
            else
                StartCoroutine(TutorialKO());
        }

        counting = true;
    }

    private void OnKOEnd(Character character)
    {
        charactersInKO--;
        // The count only stops once both fighters are up; if one rose while the other is still
        // down, the running count carries on. The timer is put back to 10 for the next knockdown.
        if (!player.IsKO && !enemy.IsKO)
        {
            counting = false;
            StopCoroutine(countDownCor);
            timer = 10;
        }

        if (character.IsPlayable)
            PlayerRevive();
        else 
            EnemyRevive();
    }

    private void OnBlock()
    {
        Debug.Log("set");
    }

    private void ShowCombo(Character character, AttackMove skill)
    {
        TextMeshProUGUI comboText = character.IsPlayable ? player1ComboAttack : player2ComboAttack;

        // Combo text uses English only when the saved language is "en"; any other value gets the
        // Spanish string.
        if (GameManager.Instance.SavedData.language == "en")
            comboText.text = "COMBO HIT ! <size=75%>X</size>" + skill.ComboStep;
        else
            comboText.text = "GOLPE COMBINADO ! <size=75%>x</size>" + skill.ComboStep;

        comboText.gameObject.SetActive(true);
        // Each message object needs an Animation component, which plays its show effect.
        comboText.GetComponent<Animation>().Play();
    }

    private void OnHitBlocked(Character character)
    {
        TextMeshProUGUI blockText = character.IsPlayable ? player1Block : player2Block;

        if (GameManager.Instance.SavedData.language == "en")
            blockText.text = "HIT BLOCKED !";
        else
            blockText.text = "GOLPE BLOQUEADO !";

        blockText.gameObject.SetActive(true);
        blockText.GetComponent<Animation>().Play();
    }

    public IEnumerator ShowCheerLeader(int roundNumber)
    {
        roundTitle.text = "Round: " + roundNumber;
        // The round clock starts right away and runs alongside the cheerleader intro.
        StartCoroutine(RoundCountDown());
        // Random.Range with int bounds excludes the upper one, so one of the first three
        // cheerleaders (index 0, 1 or 2) is picked.
        CheerLeader cheer = cheerLeaders[Random.Range(0, 3)];
        cheer.roundNumber.text = roundNumber.ToString();
        cheer.gameObject.SetActive(true);
        // The cheerleader shows for 3 seconds, then gets the Hide trigger and is disabled one
        // second later.
        yield return new WaitForSeconds(3);
        cheer.GetComponent<Animator>().SetTrigger("Hide");
        yield return new WaitForSeconds(1);
        cheer.gameObject.SetActive(false);
    }

    public IEnumerator RoundCountDown()
    {
        Debug.Log("mierda");

        elapsedRoundTime = 0;
        roundTimer = 40;

        roundCountDown.text = "40.00 ''";

        while (roundTimer > 0)
        {
            // Time only advances while the KO panel is hidden, so a knockdown freezes the round
            // clock.
            if (!panelKO.gameObject.activeSelf)
            {
                elapsedRoundTime += Time.fixedDeltaTime;
                // With a 0.02 s fixed step, 50 steps give 1.0 s elapsed and a display of "39.0
                // ''".
                roundTimer = 40 - elapsedRoundTime;
                roundCountDown.text = roundTimer.ToString("0.0") + " ''";
            }

            yield return new WaitForFixedUpdate();
        }
        // The last step can leave the timer slightly below zero, so it is set to 0 before the
        // final display.
        roundTimer = 0;
        roundCountDown.text = roundTimer.ToString("0.0") + " ''";

        // When the clock of round 3 runs out the fight ends on rounds; earlier rounds show the
        // fade transition instead.
        if (FightManager.me.roundNumber == 3) 
            FightManager.me.EndFightByRounds();
        else 
            fadeTransition.SetActive(true);
    }

    private void SetUpPlayerKO()
    {
        player1PortraitKO.SetActive(true);
        // A player knockdown makes the KO panel fully opaque and hides the joystick while the
        // player is down.
        panelKO.GetComponent<Image>().color = new Color(panelKO.GetComponent<Image>().color.r, panelKO.GetComponent<Image>().color.g, panelKO.GetComponent<Image>().color.b, 1f);
        joystick.gameObject.SetActive(false);
        cameraViewButton.interactable = false;
        handlerKO.SetActive(true);
        panelKO.SetActive(true);
        playerBehaviourKO.SetActive(true);
        panelKO.GetComponent<Animation>().Play();
    }

    private void SetUpFoeKO()
    {
        player2PortraitKO.SetActive(true);
        cameraViewButton.interactable = false;
        // For a foe knockdown the panel is almost transparent (alpha 0.01) but still active, which
        // is enough to pause the round clock while the fight stays visible.
        panelKO.GetComponent<Image>().color = new Color(panelKO.GetComponent<Image>().color.r, panelKO.GetComponent<Image>().color.g, panelKO.GetComponent<Image>().color.b, .01f);
        panelKO.SetActive(true);
        foeBehaviourKO.SetActive(true);
    }

    private void PlayerRevive()
    {
        // The panel and camera button come back only if the enemy isn't also down; otherwise they
        // stay for the enemy's count.
        if(!enemy.IsKO)
        {
            cameraViewButton.interactable = true;
            panelKO.SetActive(false);
        }
            
        player1PortraitKO.SetActive(false);
        handlerKO.SetActive(false);
        playerBehaviourKO.SetActive(false);
        joystick.gameObject.SetActive(true);
    }

    private void EnemyRevive()
    {
        player2PortraitKO.SetActive(false);

        // The shared handler and panel stay up while the player is still down.
        if (!player.IsKO)
        {
            cameraViewButton.interactable = true;
            handlerKO.SetActive(false);
            panelKO.SetActive(false);
        }
        foeBehaviourKO.SetActive(false);
    }

    public void PlaceKOHandler(float average)
    {
        // average picks a point between the two margins: 0 places the handler on the left margin,
        // 1 on the right, 0.5 halfway; Vector2.Lerp clamps values outside 0 to 1.
        handler.anchoredPosition = Vector2.Lerp(leftMargin.anchoredPosition, rightMargin.anchoredPosition, average);
    }

    public IEnumerator TutorialKO()
    {
        // The tutorial hides the number count and waits for enough taps instead of timing out,
        // then restores the same controls as a player revive.
        countdownKO.gameObject.SetActive(false);
        TutorialManager.me.CloseCenterPanel();
        yield return new WaitUntil(() => TutorialManager.tapsInKO >= TutorialManager.totalTapsForKO);
        cameraViewButton.interactable = true;
        panelKO.SetActive(false);
        player1PortraitKO.SetActive(false);
        handlerKO.SetActive(false);
        playerBehaviourKO.SetActive(false);
        joystick.gameObject.SetActive(true);
        TutorialManager.ko = false;
    }

    public IEnumerator CountDownKO(Character character)
    {
        timer = 10;
        // The display starts at 0 and counts up: after three one-second ticks timer is 7 and the
        // text reads 3.
        countdownKO.text = (10 - timer).ToString();
        while (timer > 0 && charactersInKO != 0)
        {
            yield return new WaitForSeconds(1);
            // Each wait is followed by a check, so the count stops quietly if every fighter got up
            // during that second.
            if (charactersInKO == 0)
                yield break;

            if (GameManager.Instance.SavedData.soundOn)
            {
                // The sound prefab index is 10 - timer before the decrement, so the ten ticks use
                // numbers[0] through numbers[9].
                GameObject countSound = Instantiate(GameManager.Instance.numbers[10 - timer]);
                countSound.transform.position = transform.position;
                Destroy(countSound, 0.5f);
            }

            timer--;
            countdownKO.text = (10 - timer).ToString();
        }
        if (charactersInKO == 0)
            yield break;

        // After the tenth tick the controls for getting up are hidden and one more second passes
        // before K.O. is shown.
        handlerKO.SetActive(false);
        playerBehaviourKO.SetActive(false);
        yield return new WaitForSeconds(1);

        if (charactersInKO == 0)
            yield break;

        countdownKO.text = "K.O.";

        if (GameManager.Instance.SavedData.soundOn)
        {
            GameObject ko = Instantiate(koSound);
            ko.transform.position = transform.position;
            Destroy(ko, 2);
        }

        if (FightManager.fightType == FightType.Story)
        {
            // Story and survival fights keep the player's remaining health, cut to an int, for the
            // next fight.
            GameManager.Instance.SavedData.storyModeHealth = (int)player.Health.CurrentHealth;
        }

        if (FightManager.fightType == FightType.Survival)
        {
            GameManager.Instance.SavedData.survivalModeHealth = (int)player.Health.CurrentHealth;
        }
        // Active Battle Stats
        battleStats.SetActive(true);
        // The stats screen is filled for the player when the player is down, otherwise for the
        // enemy.
        if (player.IsKO)
        {
            battleStats.GetComponent<BattleStats>().FillData(player);
        }
        else
        {
            battleStats.GetComponent<BattleStats>().FillData(enemy);
        }
    }

    //////////////// Button Methods ///////////////////
    public void PauseGame()
    {
        PopupManager.Instance.ShowPopup<PausePopUp>();
    }

    public void EnemyKo()
    {
        // Hands the enemy knockout to the shared CharacterInstantiator instance.
        CharacterInstantiator.me.EnemyKO();
    }

}
