/*
 * Runs a timed sit-up minigame. A 3-2-1 countdown starts a chain of sit-up coroutines. Each
 * repetition sweeps a UI handler from the left limit toward the right limit along an animation
 * curve, timed to the character's animation speed. CheckHandlerCollider scores a tap as good or
 * bad from isHandlerIn, while a rep whose sweep ends with stopHandler still false counts as
 * missed. After each rep the success ratio sets the train level and points, every fifth rep speeds
 * things up, and at fifteen reps the summary panel and win or lose feedback appear.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SitupsSceneManager : MonoBehaviour
{
    int points;

    [SerializeField]
    GameObject trainingSummary;

    [SerializeField]
    GameObject winSound;
    [SerializeField]
    GameObject loseSound;
    [SerializeField]
    GameObject sound3;
    [SerializeField]
    GameObject sound2;
    [SerializeField]
    GameObject sound1;

    public bool isHandlerIn;

    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static SitupsSceneManager me;

    [SerializeField]
    private Animator characterAnimator;

    [SerializeField]
    private Animator cameraAnimator;

    [SerializeField]
    TextMeshProUGUI totalSitupsValue, succesfullSitupsValue, missedSitupsValue, trainLevelValue, startCountDown, nextTrainLevel;

    [SerializeField]
    TrainLevel trainlevel = TrainLevel.Low;

    [SerializeField]
    GameObject tapScreenAnimation, resultPosition, goodResult, badResult, handler, leftLimit, rightLimit, greenArea;

    [SerializeField]
    AnimationCurve animationCurve;

    public bool stopHandler;

    /// <summary>
    /// Length of one sit-up cycle at SitUpSpeed 1; the code divides it by the animator's SitUpSpeed
    /// to get the real cycle length.
    /// </summary>
    float animDurationInSeconds = 2.5416f;

    public bool finishTraining;

    public int totalSitups = 0;

    public int succesfullSitups = 0;

    public int missedSitups = 0;

    void Awake()
    {
        SitupsSceneManager.me = this;
        // Depends on an object named Boxer2 being present when Awake runs; TrainingModeSelector
        // gives its spawned boxer that name.
        characterAnimator = GameObject.Find("Boxer2").GetComponent<Animator>();

        StartCoroutine(StartCountDown());
        
        GameManager.Instance.SaveGame();
    }

    private void Start()
    {
        cameraAnimator = GameObject.Find("Main Camera").GetComponent<Animator>();
    }

    public IEnumerator StartCountDown()
    {
        startCountDown.SetText("3");
        if (GameManager.Instance.SavedData.soundOn)
        {
            var go = Instantiate(sound3);
            // Each count sound clone is destroyed after one second, in step with the one-second
            // wait.
            Destroy(go, 1f);
        }
        yield return new WaitForSeconds(1);
        startCountDown.SetText("2");
        if (GameManager.Instance.SavedData.soundOn)
        {
            var go = Instantiate(sound2);
            Destroy(go, 1f);
        }
        yield return new WaitForSeconds(1);
        startCountDown.SetText("1");
        if (GameManager.Instance.SavedData.soundOn)
        {
            var go = Instantiate(sound1);
            Destroy(go, 1f);
        }
        yield return new WaitForSeconds(1);
        startCountDown.SetText("GO!");
        yield return new WaitForSeconds(.5f);
        // Lowers alpha by 0.05 every 0.025 s, so an opaque label fades out in about 20 steps,
        // roughly half a second, before the first rep begins.
        while(startCountDown.color.a > 0)
        {
            startCountDown.color = new Color(startCountDown.color.r, startCountDown.color.g, startCountDown.color.b, startCountDown.color.a - 0.05f);
            yield return new WaitForSeconds(0.025f);
        }
        StartCoroutine(StartSitup());
    }

    public IEnumerator StartSitup()
    {
        float timer = 0;

        float percentage = 0;

        stopHandler = false;

        tapScreenAnimation.gameObject.SetActive(true);

        // Every rep resets the handler to the left limit before sweeping.
        handler.GetComponent<RectTransform>().anchoredPosition = leftLimit.GetComponent<RectTransform>().anchoredPosition;

        characterAnimator.SetTrigger("NextSitUp");

        // At SitUpSpeed 1 the cycle is 2.5416 s, so this loop runs until timer reaches about 1.412
        // s. Since percentage is timer divided by the cycle and then doubled, the curve reaches
        // input 1 at about 1.27 s and ends near 1.11. The timer advances by the same 0.02 s that
        // the loop waits.
        while (timer < ((animDurationInSeconds / characterAnimator.GetFloat("SitUpSpeed")) / 1.8f))
        {           
            timer += 0.02f;
            percentage = (timer / (animDurationInSeconds / characterAnimator.GetFloat("SitUpSpeed"))) * 2;

            if (!stopHandler)
            {
                // The handler's x follows the curve between the two limits, and its y is forced to
                // 0.
                handler.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(leftLimit.GetComponent<RectTransform>().anchoredPosition.x, rightLimit.GetComponent<RectTransform>().anchoredPosition.x, animationCurve.Evaluate(percentage)), 0);
            }
            yield return new WaitForSeconds(0.02f);
        }

        totalSitups++;

        totalSitupsValue.text = totalSitups.ToString();

        // A rep where stopHandler was never set during the sweep is counted as missed without any
        // tap.
        if (!stopHandler)
        {
            missedSitups++;

            GameObject result = Instantiate(badResult);
            result.GetComponent<AudioSource>().mute = !GameManager.Instance.SavedData.soundOn;
            result.transform.SetParent(resultPosition.transform);
            result.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            result.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            Destroy(result, 1);

            missedSitupsValue.text = missedSitups.ToString();
        }
        tapScreenAnimation.gameObject.SetActive(false);

        // totalSitups was already incremented, so the ratio in CheckTrainLevel never divides by
        // zero.
        CheckTrainLevel();

        yield return new WaitForSeconds(.5f);

        // Every fifth rep except the fifteenth adds 0.5 to SitUpSpeed. Reps 6–10 run at base +0.5
        // and reps 11–15 at base +1.0, which shortens both the animation and the sweep.
        if (totalSitups % 5 == 0 && totalSitups !=15)
        {
            characterAnimator.SetFloat("SitUpSpeed", characterAnimator.GetFloat("SitUpSpeed") + 0.5f);
            nextTrainLevel.color = new Color(nextTrainLevel.color.r, nextTrainLevel.color.g, nextTrainLevel.color.b, 1);
            nextTrainLevel.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            while(nextTrainLevel.color.a > 0) 
            {
                nextTrainLevel.color = new Color(nextTrainLevel.color.r, nextTrainLevel.color.g, nextTrainLevel.color.b, nextTrainLevel.color.a - 0.05f);
                yield return new WaitForSeconds(0.025f);
            }
        }

        if (totalSitups == 15)
        {
            // Setting finishTraining stops the coroutine below from starting another rep.
            finishTraining = true;
            trainingSummary.SetActive(true);
            trainingSummary.GetComponent<EndTrainPanelBehaviour>().SetPanel(succesfullSitups,succesfullSitups,points);
        }

        if(!finishTraining) 
        {
            // Each rep starts a fresh coroutine instead of looping in place, so reps chain until
            // the fifteenth.
            StartCoroutine(StartSitup());
        }
        else
        {
            characterAnimator.SetTrigger("GetUp");
            cameraAnimator.SetTrigger("finishTraining");
            // Any level above Low, as computed after the final rep, counts as a win.
            if (trainlevel != TrainLevel.Low)
            {
                characterAnimator.SetBool("Win",true);
                if (GameManager.Instance.SavedData.soundOn)
                {
                    var go = Instantiate(winSound);
                    Destroy(go, 3f);
                }
            }
            else
            {
                if (GameManager.Instance.SavedData.soundOn)
                {
                    var go = Instantiate(loseSound);
                    Destroy(go, 3f);
                }
            }
        }
        
    }
    /// <summary>
    /// Rates the running success ratio as Low with 0 points, Medium with 50, or High with 100. For
    /// example, 7 successes of 15 gives about 0.467, which is Medium with 50 points.
    /// </summary>
    private void CheckTrainLevel()
    {
        float successRatio = (float)succesfullSitups / totalSitups;

        // The bounds are 1/3 and 2/3 in float; e.g. 5 of 15 gives exactly 1f / 3f and stays Low,
        // and 10 of 15 gives 2f / 3f and rates High.
        if (successRatio <= 1f / 3f)
        {
            trainlevel = TrainLevel.Low;
            points = 0;
        }
        if (successRatio > 1f / 3f && successRatio < 2f / 3f) 
        {
            trainlevel = TrainLevel.Medium;
            points = 50;
        }
        if (successRatio >= 2f / 3f)
        {
            trainlevel = TrainLevel.High;
            points = 100;
        }

        trainLevelValue.text = trainlevel.ToString();
    }

    /// <summary>
    /// Scores one tap: when isHandlerIn is true it raises succesfullSitups and shows the good
    /// result, otherwise it raises missedSitups and shows the bad one.
    /// </summary>
    public void CheckHandlerCollider()
    {
        if (isHandlerIn) 
        {
            succesfullSitups++;

            // The result popup is parented under resultPosition, reset to unit scale and centred,
            // then destroyed after one second. Its sound is muted when sound is off.
            GameObject result = Instantiate(goodResult);
            result.GetComponent<AudioSource>().mute = !GameManager.Instance.SavedData.soundOn;
            result.transform.SetParent(resultPosition.transform);
            result.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            result.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
            Destroy(result, 1);

            succesfullSitupsValue.text = succesfullSitups.ToString();
        }
        else
        {
            missedSitups++;

            GameObject result = Instantiate(badResult);
            result.GetComponent<AudioSource>().mute = !GameManager.Instance.SavedData.soundOn;
            result.transform.SetParent(resultPosition.transform);
            result.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            result.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            Destroy(result, 1);

            missedSitupsValue.text = missedSitups.ToString();
        }
    }
}
