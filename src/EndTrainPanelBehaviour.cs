/*
 * Shows the end-of-training summary and commits that session's results to the save data. A
 * training scene calls SetPanel with the tap or hit count, the session score and the points
 * earned. SetPanel picks the mode's texts and units, adds the points to that mode's experience,
 * fills every stat row with the stored values, then starts SetStats. SetStats plays the reveal,
 * counts the chosen total up to its new value and shows a new-record badge when the score beats
 * the stored best. It then saves the game, may show an interstitial ad and enables the menu
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using UnityEngine.Analytics;

public class EndTrainPanelBehaviour : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI youDidText;
    [SerializeField] private TextMeshProUGUI youEarnedText;

    [SerializeField] private TextMeshProUGUI totalBag;
    [SerializeField] private TextMeshProUGUI scoreBag;

    [SerializeField] private TextMeshProUGUI totalRunning;
    [SerializeField] private TextMeshProUGUI scoreRunning;

    [SerializeField] private TextMeshProUGUI totalSitUps;
    [SerializeField] private TextMeshProUGUI scoreSitUps;

    [SerializeField] private GameObject newRecord;
    [SerializeField] private GameObject menuButtons;

    private TextMeshProUGUI totalField;
    private TextMeshProUGUI scoreField;

    private string totalUnits;
    private string scoreUnits;


    /// <summary>
    /// Rich-text colour values put into the summary sentences: green for a positive value and red
    /// for zero or less.
    /// </summary>
    private string colorGreen = "#00FF2CFF";
    private string colorRed = "#FF0000";

	/// <summary>
	/// Static copy of the last points awarded, so it can be read without a reference to this panel.
	/// </summary>
	public static int extraPoints;

    private int total;

    /// <summary>
    /// addedTotal is the raw count added to the lifetime total; score is the session score compared
    /// against the best record; points is the experience awarded. Experience is added here, before
    /// the coroutine runs, but only reaches disk when SaveGame is called at the end of SetStats.
    /// </summary>
    public void SetPanel(int addedTotal, float score, int points)
    {

 
        String scoreColor = string.Empty;
        String pointsColor = string.Empty;

        // Only a score or point count above zero is green. A session with 0 hits or 0 points is
        // shown in red.
        if (score > 0)
            scoreColor = colorGreen;
        else
            scoreColor = colorRed;

        if (points > 0)
            pointsColor = colorGreen;
        else
            pointsColor = colorRed;

		extraPoints = points;
    
        // Only one branch runs, chosen by the mode stored in TrainingModeSelector. Any other mode
        // leaves the texts, units and experience unchanged.
        if (TrainingModeSelector.trainingType == TrainingType.Endurance)
        {
          
            // Any language code other than "en" gets the Spanish texts.
            if (GameManager.Instance.SavedData.language == "en")
            {
                youDidText.text = $"You did <color={scoreColor}>" + score.ToString("0.0") + "</color> hits to the bag.";
            youEarnedText.text = $"You earned <color={pointsColor}>" + points + "</color> endurance points.";
            }
             else
              {
                 youDidText.text = $"Has dado <color={scoreColor}>" + score.ToString("0.0") + "</color> golpes al saco.";
            youEarnedText.text = $"Has ganado <color={pointsColor}>" + points + "</color> puntos de resistencia.";
              }
            totalUnits = " <SIZE=75%>HITS";
            scoreUnits = " <SIZE=75%>HITS";
            total = GameManager.Instance.SavedData.boxingBagTotalHits;

            // Experience is changed in memory only. It reaches disk when SetStats calls SaveGame.
            GameManager.Instance.SavedData.enduranceExpirience += points;
        }
        else if (TrainingModeSelector.trainingType == TrainingType.Strenght)
        {

			if (GameManager.Instance.SavedData.language == "en")
			{
				youDidText.text = $"You did <color={scoreColor}>" + score.ToString("0.0") + "</color> sit-ups.";
            youEarnedText.text = $"You earned <color={pointsColor}>" + points + "</color> strength points.";
			}
			else
			{
				 youDidText.text = $"Has hecho <color={scoreColor}>" + score.ToString("0.0") + "</color> abdominales.";
            youEarnedText.text = $"Has ganado <color={pointsColor}>" + points + "</color> puntos de fuerza.";
			}
            totalUnits = " <SIZE=75%>SIT-UPS";
            scoreUnits = " <SIZE=75%>SIT-UPS";
            total = GameManager.Instance.SavedData.totalSitUps;

            GameManager.Instance.SavedData.strenghtExpirience += points;
        }
        else if (TrainingModeSelector.trainingType == TrainingType.Speed)
        {
            
             if (GameManager.Instance.SavedData.language == "en")
			{
				 youDidText.text = $"You did <color={scoreColor}>" + score.ToString("0.0") + "</color> taps/second on screen.";
            youEarnedText.text = $"You earned <color={pointsColor}>" + points + "</color> agility points.";
			}
			else
			{
				youDidText.text = $"Has dado <color={scoreColor}>" + score.ToString("0.0") + "</color> pulsaciones por segundo en pantalla.";
            youEarnedText.text = $"Has ganado <color={pointsColor}>" + points + "</color> puntos de agilidad.";
			}
            totalUnits = " <SIZE=75%>TAPS";
            // scoreUnits is checked by text in SetStats to choose one-decimal formatting, so changing
            // this string changes how a new speed record is shown.
            scoreUnits = " <SIZE=75%>TAPS/SECOND";
            total = GameManager.Instance.SavedData.runningTotalTaps;

            GameManager.Instance.SavedData.speedExpirience += points;
        }

        // All three rows show the stored values from before this session. SetStats then counts the
        // active row up from its old total.
        totalBag.text = GameManager.Instance.SavedData.boxingBagTotalHits.ToString() + " <SIZE=75%>HITS";
        scoreBag.text = GameManager.Instance.SavedData.boxingBagBestScore.ToString() + " <SIZE=75%>HITS";

        totalSitUps.text = GameManager.Instance.SavedData.totalSitUps.ToString() + " <SIZE=75%>SIT-UPS";
        scoreSitUps.text = GameManager.Instance.SavedData.bestSitUpsScore.ToString() + " <SIZE=75%>SIT-UPS";

        totalRunning.text = GameManager.Instance.SavedData.runningTotalTaps.ToString() + " <SIZE=75%>TAPS";
        scoreRunning.text = GameManager.Instance.SavedData.runningBestScore.ToString("0.0") + " <SIZE=75%>TAPS/SECOND";

        // The coroutine does the animation and the remaining save-data writes. SaveGame only runs
        // once it finishes, so leaving the scene early skips that save.
        StartCoroutine(SetStats(addedTotal, score));
    }

    /// <summary>
    /// Timed reveal of the panel. The steps follow a fixed order: panel animation, first sentence,
    /// total count-up, optional record, reward sentence, save, ad check, and finally the menu
    /// buttons.
    /// </summary>
    IEnumerator SetStats(int total, float score)
    {
        yield return new WaitForSeconds(2);

        GetComponent<Animation>().Play();

        yield return new WaitForSeconds(.75f);
        youDidText.gameObject.SetActive(true);
        youDidText.GetComponent<Animation>().Play();

  

        // fromScore starts as the stored lifetime total and then counts up during the animation.
        // toScore is the new total after adding this session.
        int fromScore = 0;
        int toScore = 0;
        float scoreRecord = 0f;

        if (TrainingModeSelector.trainingType == TrainingType.Endurance)
        {
            fromScore = GameManager.Instance.SavedData.boxingBagTotalHits;
            scoreRecord = GameManager.Instance.SavedData.boxingBagBestScore;
            // Example: a stored total of 200 and 35 hits this session give toScore 235.
            toScore = fromScore + total;
            totalField = totalBag;
            scoreField = scoreBag;
            // One analytics event per session, keyed by mode, carrying the raw count added.
            Analytics.CustomEvent("Training", new Dictionary<string, object>{
                { "Endurance", total }
                });
        }
        else if (TrainingModeSelector.trainingType == TrainingType.Strenght)
        {
            fromScore = GameManager.Instance.SavedData.totalSitUps;
            scoreRecord = GameManager.Instance.SavedData.bestSitUpsScore;
            toScore = fromScore + total;
            totalField = totalSitUps;
            scoreField = scoreSitUps;
            Analytics.CustomEvent("Training", new Dictionary<string, object>{
                { "Strenght", total }
                });
        }
        else if (TrainingModeSelector.trainingType == TrainingType.Speed)
        {
            fromScore = GameManager.Instance.SavedData.runningTotalTaps;
            scoreRecord = GameManager.Instance.SavedData.runningBestScore;
            toScore = fromScore + total;
            totalField = totalRunning;
            scoreField = scoreRunning;
            Analytics.CustomEvent("Training", new Dictionary<string, object>{
                { "Speed", total }
                });
        }

        yield return new WaitForSeconds(.33f);

        // time grows by the fixed unscaled step each physics tick, so the count-up always lasts
        // about one second whatever the difference. Example: going from 200 to 235, at time 0.5
        // Lerp gives 217.5 and the row shows 217. From time 1 on it gives exactly 235, which ends
        // the loop.
        float time = 0;
        float initialScore = fromScore;

        // If the session added nothing, fromScore already equals toScore and the loop is skipped.
        while (fromScore != toScore)
        {
            fromScore = (int)Mathf.Lerp(initialScore, toScore, time);
            totalField.text = $"{fromScore}" + totalUnits;
            time += Time.fixedUnscaledDeltaTime;
            yield return new WaitForFixedUpdate();
        }


        // The new total is written only after the animation, so the rows shown earlier still held
        // the old value.
        if (TrainingModeSelector.trainingType == TrainingType.Endurance)
        {
            GameManager.Instance.SavedData.boxingBagTotalHits = toScore;
        }
        else if (TrainingModeSelector.trainingType == TrainingType.Strenght)
        {
            GameManager.Instance.SavedData.totalSitUps = toScore;
        }
        else if (TrainingModeSelector.trainingType == TrainingType.Speed)
        {
            GameManager.Instance.SavedData.runningTotalTaps = toScore;
        }

        yield return new WaitForSeconds(.33f);

        yield return new WaitForSeconds(1f);

        // The session score is checked against the best read before any change. An equal score
        // does not count as a record.
        if (score > scoreRecord)
        {
            newRecord.gameObject.SetActive(true);
            // Moves the badge up or down to line up with the row of the active mode, keeping its
            // own horizontal position.
            newRecord.GetComponent<RectTransform>().anchoredPosition = new Vector2(newRecord.GetComponent<RectTransform>().anchoredPosition.x, totalField.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
            newRecord.GetComponent<Animation>().Play();

            // Only the speed mode formats its score to one decimal. The other modes print the
            // float as it is.
            if (scoreUnits == " <SIZE=75%>TAPS/SECOND")
                scoreField.text = $"{score.ToString("0.0")}" + scoreUnits;
            else
                scoreField.text = $"{score}" + scoreUnits;

            if (TrainingModeSelector.trainingType == TrainingType.Endurance)
            {
                // Hits and sit-ups bests are stored as whole numbers, so a score of 12.7 is saved
                // as 12.
                GameManager.Instance.SavedData.boxingBagBestScore = (int)score;
            }
            else if (TrainingModeSelector.trainingType == TrainingType.Strenght)
            {
                GameManager.Instance.SavedData.bestSitUpsScore = (int)score;
            }
            else if (TrainingModeSelector.trainingType == TrainingType.Speed)
            {
                GameManager.Instance.SavedData.runningBestScore = score;
            }
            yield return new WaitForSeconds(1f);
        }

        youEarnedText.gameObject.SetActive(true);
        youEarnedText.GetComponent<Animation>().Play();



        yield return new WaitForSeconds(1f);
        // Saves in one call the experience added in SetPanel, the new total and any new best.
        GameManager.Instance.SaveGame();

        // An interstitial is shown only when the timer is above 60 and the player has not turned
        // off ads. The timer is then reset to 0.
        if (AdsManager.Instance.timeForNextFightIntersticial > 60 && !GameManager.Instance.SavedData.noAds)
        {
            AdsManager.Instance.ShowAd("intersticial", string.Empty);
            AdsManager.Instance.timeForNextFightIntersticial = 0f;
        }

        // The navigation buttons only appear once the sequence is over and the save is done.
        menuButtons.SetActive(true);
    }

    public void GoMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void GoTrainMenu()
    {
        // Tells the main menu scene to open on the gym screen instead of its default screen.
        GameManager.Instance.initialMenu = typeof(GymScreen);
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Asks for a rewarded video tagged "trainingExp" and hides the button, so it can be pressed
    /// only once per panel.
    /// </summary>
    public void GetExtraExpirienceByAd(GameObject button)
    {
        AdsManager.Instance.ShowAd("rewarded_video", "trainingExp");
        button.SetActive(false);
    }
}
