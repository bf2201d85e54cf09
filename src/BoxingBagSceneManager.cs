/*
 * Runs a 30-second punching-bag training round. A coroutine started in Awake counts down 3-2-1-GO
 * and then activates the player input object; Update runs the timer and the rating only while that
 * input is active and the round is unfinished. AddHit and AddHitOnTarget are the public entry
 * points that raise the counters and their labels, and each hit also starts a half-second check
 * that counts it as missed if no on-target hit arrived in the meantime. When the timer reaches
 * zero, the player's animator gets Win or Lose from the current level, inputs are disabled and the
 * summary panel receives the totals.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BoxingBagSceneManager : MonoBehaviour
{
    [SerializeField]
    private GameObject sound3;
    [SerializeField]
    private GameObject sound2;
    [SerializeField]
    private GameObject sound1;
    public GameObject trainingSummary;
    /// <summary>
    /// Static handle to the latest instance, assigned in Awake; nothing in this class clears it.
    /// </summary>
    public static BoxingBagSceneManager me;
    [SerializeField]
    private TextMeshProUGUI totalHitsValue;
    [SerializeField]
    private TextMeshProUGUI hitsOnTargetValue;
    [SerializeField]
    private TextMeshProUGUI missedHitsValue;
    [SerializeField]
    private TextMeshProUGUI damageDoneValue;
    [SerializeField]
    private TextMeshProUGUI trainLevelValue;
    [SerializeField]
    private TextMeshProUGUI timerValue;
    [SerializeField]
    private TextMeshProUGUI startCountDown;
    private int totalHits = 0;
    private int hitsOnTarget = 0;
    private int missedHits = 0;
    private int damageDone = 0;
    /// <summary>
    /// Timer recomputes this from elapsedTime every frame using its own constant 30, so a value set
    /// here or in the inspector is overwritten as soon as timing starts.
    /// </summary>
    public float timerDown = 30;
    /// <summary>
    /// Grows only on frames where Update calls Timer, that is after GO and before the round ends;
    /// CheckTrainLevel divides by it.
    /// </summary>
    public float elapsedTime = 0;
    [SerializeField]
    private GameObject winSound;
    [SerializeField]
    private GameObject loseSound;
    /// <summary>
    /// Keeps its default value until the first on-target hit, because CheckTrainLevel changes it
    /// only when hitsOnTarget and elapsedTime are both nonzero.
    /// </summary>
    private TrainLevel trainLevel;
    [SerializeField]
    private PlayerInputs playerInputs;
    public GameObject hitEffect;
    public GameObject hitSound;
    private bool finishedTraining = false;
    /// <summary>
    /// Follows trainLevel as 0, 50 or 100 and is passed to the summary panel.
    /// </summary>
    private int points = 0;

    [SerializeField]
    private CharacterInfo playerInfo;
    [SerializeField]
    private Character player;
    public Vector3 playerStartPosition;
    [SerializeField]
    private CameraController cameraController;

    void Awake()
    {
        me = this;
        // Update's timing waits for playerInputs to be active and enabled, which this countdown
        // brings about by activating the input object at GO.
        StartCoroutine(StartCountDown());
        GameManager.Instance.SaveGame();
    }

    private void Start()
    {
        // Timer later finds this object by the name "Player" and reads the Animator on its first
        // child, so the name set here and the child order matter.
        player = Instantiate(playerInfo.CharacterPrefab);
        player.name = "Player";
        player.IsPlayable = true;
        // The target is the scene object named "BoxerBag"; if none exists, Find returns null and
        // GetComponent throws.
        player.Enemy = GameObject.Find("BoxerBag").GetComponent<Character>();
        player.transform.localPosition = playerStartPosition;
        player.Inputs = playerInputs;
        Instantiate(playerInfo.CharacterMesh.gameObject, player.transform.position, Quaternion.identity, player.transform);
        player.characterInfo = playerInfo;

        cameraController = GameObject.FindObjectOfType<CameraController>();

        // With no CameraController in the scene, a bare object is created carrying a Camera and a
        // CameraController so the player and bag still get a camera.
        if (cameraController == null)
        {
            GameObject objectCamera = new GameObject();
            objectCamera.AddComponent<Camera>();
            cameraController = objectCamera.AddComponent<CameraController>();
        }
        cameraController.Player = player;
        cameraController.Enemy = player.Enemy;
    }

    void Update()
    {
        if (playerInputs.isActiveAndEnabled && !finishedTraining)
        {
            Timer();
            CheckTrainLevel();
        }
    }

    public IEnumerator StartCountDown()
    {
        // Each step shows a digit and, if sound is on in saved data, spawns a sound object that is
        // destroyed after one second.
        startCountDown.SetText("3");
        if (GameManager.Instance.SavedData.soundOn)
        {
            var sound3ToDestroy = Instantiate(sound3);
            Destroy(sound3ToDestroy, 1f);
        }

        yield return new WaitForSeconds(1);
        startCountDown.SetText("2");
        if (GameManager.Instance.SavedData.soundOn)
        {
            var sound2ToDestroy = Instantiate(sound2);
            Destroy(sound2ToDestroy, 1f);
        }
        yield return new WaitForSeconds(1);
        startCountDown.SetText("1");
        if (GameManager.Instance.SavedData.soundOn)
        {
            var sound1ToDestroy = Instantiate(sound1);
            Destroy(sound1ToDestroy, 1f);
        }
        yield return new WaitForSeconds(1);
        startCountDown.SetText("GO!");
        // Activating the input object is what lets Update start counting time.
        playerInputs.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // Alpha drops by 0.05 every 0.025 s, so a fully opaque label fades in about 20 steps,
        // roughly half a second.
        while (startCountDown.color.a > 0.0f)
        {
            startCountDown.color = new Color(startCountDown.color.r, startCountDown.color.g, startCountDown.color.b, startCountDown.color.a - (0.05f));
            yield return new WaitForSeconds(.025f);
        }

    }

    private void Timer()
    {
        elapsedTime += Time.deltaTime;
        // Clamped at zero; for example, elapsed 12.34 gives 17.66, which is shown as "17.7 ''".
        timerDown = Mathf.Max(30 - elapsedTime, 0f);
        timerValue.text = timerDown.ToString("00.0") + " ''" ;
        if (timerDown <= 0 && !finishedTraining)
        {
              // Set before anything else, so this block runs once and Update stops calling Timer
              // and CheckTrainLevel.
              finishedTraining = true;
            // Only Low loses; any other level counts as a win.
            if (trainLevel == TrainLevel.Low)
            {
                GameObject.Find("Player").transform.GetChild(0).GetComponent<Animator>().SetTrigger("Lose");
                if (GameManager.Instance.SavedData.soundOn)
                {
                    var loseAudio = Instantiate(loseSound);
                    Destroy(loseAudio, 3f);
                }
            }
            else
            {
                GameObject.Find("Player").transform.GetChild(0).GetComponent<Animator>().SetTrigger("Win");
                if (GameManager.Instance.SavedData.soundOn)
                {
                    var winAudio = Instantiate(winSound);
                    Destroy(winAudio, 3f);
                }
            }
            playerInputs.gameObject.SetActive(false);
            trainingSummary.gameObject.SetActive(true);
            // The summary gets total hits, hits on target and points; missed hits and damage
            // appear only on their labels.
            trainingSummary.GetComponent<EndTrainPanelBehaviour>().SetPanel(totalHits, hitsOnTarget, points);

        }
    }

    public void AddHit()
    {
        totalHits++;
        totalHitsValue.text = totalHits.ToString();
        // Each hit starts its own delayed check, so several can be pending at once.
        StartCoroutine(ClassificateHit());
    }

    public void AddHitOnTarget(VelviZa.AttackMove attack)
    {
        hitsOnTarget++;
        hitsOnTargetValue.text = hitsOnTarget.ToString();
        AddDamageDone(attack.CurrentAttackType.damage);
    }

    private void AddMissedHit()
    {
        missedHits++;
        missedHitsValue.text = missedHits.ToString();
    }

    private void AddDamageDone(float damage)
    {
        // Damage is truncated per hit: 7.9 adds 7.
        damageDone += (int)damage;
        damageDoneValue.text = damageDone.ToString();
    }

    private void CheckTrainLevel()
    {
        // Thresholds are on-target hits per second. Dividing the int count by the float time gives
        // float division: 5 hits in 15 s is 0.33, Low with 0 points; 10 in 15 s is 0.67, Medium
        // with 50; 15 in 15 s is 1.0, High with 100.
        var lowLevel = 0.5f;
        var highLevel = 5f / 6f;
        // Until there is at least one on-target hit, the rating is skipped and the label keeps
        // showing the current level.
        if (hitsOnTarget != 0 && elapsedTime != 0)
        {

            if ((hitsOnTarget / elapsedTime) <= lowLevel)
            {
                trainLevel = TrainLevel.Low;
                points = 0;
            }
            if ((hitsOnTarget / elapsedTime) > lowLevel && (hitsOnTarget / elapsedTime) < highLevel)
            {
                trainLevel = TrainLevel.Medium;
                points = 50;
            }
            if ((hitsOnTarget / elapsedTime) >= highLevel)
            {
                trainLevel = TrainLevel.High;
                points = 100;
            }
        }
        // Refreshed every frame while the round runs.
        trainLevelValue.text = trainLevel.ToString();
    }

    public IEnumerator ClassificateHit()
    {
        // Snapshot of the on-target count. If it has not risen after half a second, the swing
        // counts as missed; one on-target hit in that window satisfies every check pending at the
        // time.
        int hitsOnTargetBefore = hitsOnTarget;

        yield return new WaitForSeconds(.5f);
        if (hitsOnTarget == hitsOnTargetBefore)
        {
            AddMissedHit();
        }
    }

}
