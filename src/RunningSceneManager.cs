/*
 * Runs the tap-speed training. A 3-2-1 countdown starts three 10-second tap rounds, one after
 * another. AddTap counts taps. Each physics tick, the running average tap rate updates the level,
 * the animation speed, the player marker and the timer. A one-second coroutine keeps the best taps
 * counted in any single second. After round three, the level reached sets the points and the
 * summary panel is filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RunningSceneManager : MonoBehaviour
{
	/// <summary>
	/// Last instance that ran Awake, used as a global access point by other scripts.
	/// </summary>
	public static RunningSceneManager me;

	[SerializeField] private GameObject sound3;
	[SerializeField] private GameObject sound2;
	[SerializeField] private GameObject sound1;
    [SerializeField] private GameObject winSound;
    [SerializeField] private GameObject loseSound;
    

    [SerializeField] private Animator characterAnimator;
	[SerializeField] private TextMeshProUGUI totalTapsValue;
	[SerializeField] private TextMeshProUGUI totalAverageTapsValue;
	[SerializeField] private TextMeshProUGUI bestAverageTapsValue;
	[SerializeField] private TextMeshProUGUI trainLevelValue;
	[SerializeField] private TextMeshProUGUI startCountDown;
	[SerializeField] private TextMeshProUGUI nextTrainLevel;
	[SerializeField] private TextMeshProUGUI timerValue;

	[SerializeField] private RectTransform cpuIcon1;
	[SerializeField] private RectTransform cpuIcon2;
	[SerializeField] private RectTransform playerIcon;

	[SerializeField] private RectTransform rightMargin;
	[SerializeField] private RectTransform leftMargin;

	[SerializeField] private TrainLevel trainlevel;

	[SerializeField] private GameObject tapScreenAnimation;

	public bool finishTraining;
	public GameObject trainingSummary;
	public float timerDown;
	public float elapsedTime;
	public bool isCatching;
	public int trainStep;
	public int totaltaps;
	public int currentSecondTaps;
	public float totalAverageTaps;
	public float bestAverageTaps;

	float speedMultiplier;

	private int points;

	void Awake()
	{
		// The game is saved before the scene state is set up.
		GameManager.Instance.SaveGame();

		me = this;

		// The animator found on the "Boxer2" object replaces whatever was set in the inspector.
		characterAnimator = GameObject.Find("Boxer2").GetComponent<Animator>();

		speedMultiplier = characterAnimator.GetFloat("speedMultiplier");
		SetIconsPosition();

		StartCoroutine(StartCountDown());
	}

	void SetIconsPosition()
    {
		//10 taps
		float t = Mathf.InverseLerp(0, 15, 10.0f);
        cpuIcon1.anchoredPosition = new Vector2(Mathf.Lerp(leftMargin.anchoredPosition.x, rightMargin.anchoredPosition.x, t), cpuIcon1.anchoredPosition.y);
		//12 taps
		float t2 = Mathf.InverseLerp(0, 15, 12.0f);
		cpuIcon2.anchoredPosition = new Vector2(Mathf.Lerp(leftMargin.anchoredPosition.x, rightMargin.anchoredPosition.x, t2), cpuIcon1.anchoredPosition.y);
	}

	void SetPlayerIconPosition()
	{
		//totalAverageTaps
		float t = Mathf.InverseLerp(0, 15, totalAverageTaps);
		playerIcon.anchoredPosition = new Vector2(Mathf.Lerp(leftMargin.anchoredPosition.x, rightMargin.anchoredPosition.x, t), playerIcon.anchoredPosition.y);
	}


	void Timer()
	{
		// Advances by the fixed step because this is called once per physics tick from CatchTaps.
		elapsedTime += Time.fixedDeltaTime;
		// The remainder is clamped at zero before it is shown.
		timerDown = 10f - elapsedTime;
		if (timerDown <= 0f)
			timerDown = 0f;
		timerValue.text = timerDown.ToString("00.0") + " ''";
	}

	public IEnumerator StartCountDown()
	{
		startCountDown.SetText("3");
		if (GameManager.Instance.SavedData.soundOn)
		{
			GameObject clone = Instantiate(sound3);
			Destroy(clone, 1f);
		}
		yield return new WaitForSeconds(1f);

		startCountDown.SetText("2");
		if (GameManager.Instance.SavedData.soundOn)
		{
			GameObject clone = Instantiate(sound2);
			Destroy(clone, 1f);
		}
		yield return new WaitForSeconds(1f);

		startCountDown.SetText("1");
		if (GameManager.Instance.SavedData.soundOn)
		{
			GameObject clone = Instantiate(sound1);
			Destroy(clone, 1f);
		}
		yield return new WaitForSeconds(1f);

		// Taps start being counted at "GO!" while the text is still fading. The fade removes 0.05
		// alpha every 0.025 seconds, about half a second in all.
		startCountDown.SetText("GO!");
		StartCoroutine(CatchTaps());
		yield return new WaitForSeconds(.25f);
		while (startCountDown.color.a > 0.0f)
		{
			startCountDown.color = new Color(startCountDown.color.r, startCountDown.color.g, startCountDown.color.b, startCountDown.color.a - .05f);
			yield return new WaitForSeconds(.025f);
		}
	}

	public IEnumerator BestAverageCheck()
	{
		// Each round starts its own copy of this loop. It ends when the round's timer reaches
		// zero.
		while (timerDown > 0f)
		{
			yield return new WaitForSeconds(1);
			StoreTapAverage();
		}
	}

	public IEnumerator CatchTaps()
	{
		// trainStep counts rounds from 1. Reaching 3 ends the training, so there are three rounds
		// of 10 seconds.
		trainStep++;

		tapScreenAnimation.SetActive(true);

		isCatching = true;
		timerDown = 10.0f;
		StartCoroutine(BestAverageCheck());
		elapsedTime = 0;

		while (timerDown > 0f)
		{
			CheckAverageTaps();
			SetPlayerIconPosition();
			Timer();
			yield return new WaitForFixedUpdate();
		}

		isCatching = false;

		tapScreenAnimation.SetActive(false);

		// Between rounds the next-level text is shown at full alpha, faded out, and then the next
		// round starts as a new coroutine.
		if (trainStep != 3)
		{
			nextTrainLevel.color = new Color(nextTrainLevel.color.r, nextTrainLevel.color.g, nextTrainLevel.color.b, 1f);
			nextTrainLevel.gameObject.SetActive(true);
			yield return new WaitForSeconds(.5f);
			while (nextTrainLevel.color.a > 0.0f)
			{
				nextTrainLevel.color = new Color(nextTrainLevel.color.r, nextTrainLevel.color.g, nextTrainLevel.color.b, nextTrainLevel.color.a - .05f);
				yield return new WaitForSeconds(.025f);
			}

			StartCoroutine(CatchTaps());
		}
		else
		{
			// The level from the last average update sets the result: Low loses with 0 points,
			// Medium wins 50 and High wins 100.
			if (trainlevel == TrainLevel.Low)
            {
                characterAnimator.SetTrigger("Lose");
                if (GameManager.Instance.SavedData.soundOn)
                {
                    GameObject clone = Instantiate(loseSound);
                    Destroy(clone, 3f);
                }

                points = 0;
            }
            else if (trainlevel == TrainLevel.Medium)
			{
                characterAnimator.SetTrigger("Win");
                if (GameManager.Instance.SavedData.soundOn)
                {
                    GameObject clone = Instantiate(winSound);
                    Destroy(clone, 3f);
                }
                points = 50;
			}
			else if (trainlevel == TrainLevel.High)
			{
                characterAnimator.SetTrigger("Win");
                if (GameManager.Instance.SavedData.soundOn)
                {
                    GameObject clone = Instantiate(winSound);
                    Destroy(clone, 3f);
                }
                points = 100;
			}

			finishTraining = true;
			trainingSummary.SetActive(true);
			// Passes the total taps, the average over all rounds as the score, and the points.
			trainingSummary.GetComponent<EndTrainPanelBehaviour>().SetPanel(totaltaps, totalAverageTaps, points);
		}

	}

	public void AddTap()
	{
		totaltaps++;
		currentSecondTaps++;
		totalTapsValue.text = totaltaps.ToString();
	}

	void CheckAverageTaps()
	{
		// No time has passed yet on the first step of round one, so there is no average.
		if (elapsedTime == 0 && trainStep == 1)
			return;
		// The average covers all finished rounds plus the current one. Example: 130 taps, 4
		// seconds into round 2, gives 130 / 14 ≈ 9.3, which is Low.
		totalAverageTaps = totaltaps / (elapsedTime + (10 * (trainStep - 1)));

		totalAverageTapsValue.text = totalAverageTaps.ToString("0.0") + " tps";

		// Thresholds: 12 or more is High at 1.5x animation speed, 10 up to 12 is Medium at 1.1x,
		// and under 10 is Low at 0.7x.
		if (totalAverageTaps >= 12)
		{
			trainlevel = TrainLevel.High;
			speedMultiplier = 1.5f;
		}

		if (totalAverageTaps < 12 && totalAverageTaps >= 10)
		{
			trainlevel = TrainLevel.Medium;
			speedMultiplier = 1.1f;
		}

		if (totalAverageTaps < 10)
		{
			trainlevel = TrainLevel.Low;
			speedMultiplier = .7f;
		}

		trainLevelValue.text = trainlevel.ToString();
		characterAnimator.SetFloat("speedMultiplier", speedMultiplier);
	}

	void StoreTapAverage()
	{
		// currentSecondTaps holds the taps since the last call, so the best is the most taps in
		// any one-second window.
		float taps = currentSecondTaps;
		if (taps > bestAverageTaps)
		{
			bestAverageTaps = taps;
		}
		bestAverageTapsValue.text = bestAverageTaps.ToString() + " tps";
		currentSecondTaps = 0;
	}
}
