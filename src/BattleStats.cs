/*
 * Ends a fight by filling the per-round stat rows, choosing the loser by points when none is
 * given, recording the result in the saved data for story or survival mode, and showing the win or
 * lose panel after a short delay. FillData is the entry point and saves the game once. The buttons
 * on the shown panel then call GoMainMenu, NextFight or GoFightMenu. Each of these reads the
 * reward from whichever panel is active, adds it to the saved data, saves again and loads the
 * MainMenu scene. OnClickVideo instead passes the active panel to the rewarded-video ad through
 * the static rewardPanel.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using SA.Common.Pattern;
using System.Collections;

public class BattleStats : MonoBehaviour
{
    [SerializeField] private GameObject win;
    [SerializeField] private GameObject lose;
    [SerializeField] private GameObject winSound;
    [SerializeField] private GameObject loseSound;

    /// <summary>
    /// One text per round, indexed like FightManager.me.roundsData; each shows the player value in
    /// green and the enemy value in red, as "player / enemy".
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] healPoints = new TextMeshProUGUI[3];
    [SerializeField] private TextMeshProUGUI[] totalHits = new TextMeshProUGUI[3];
    [SerializeField] private TextMeshProUGUI[] hitsToTarget = new TextMeshProUGUI[3];
    [SerializeField] private TextMeshProUGUI[] KOTimes = new TextMeshProUGUI[3];

    /// <summary>
    /// TextMeshPro rich-text tags wrapped around each value; endColor closes either colour.
    /// </summary>
    private string redColor = "<color=#FF6D6DFF>";
    private string greenColor = "<color=#92FF98FF>";
    private string endColor = "</color>";

    private bool isTechnicalKO = false;

    private bool winner = false;

    /// <summary>
    /// These are running sums over the rounds. They feed the points decision in
    /// FillData, so FillData must run only once per fight.
    /// </summary>
    private float totalPlayerHeal = 0f;
    private float totalEnemyHeal = 0f;

    private float totalHitsPlayer = 0f;
    private float totalHitsEnemy = 0f;

    /// <summary>
    /// Decision scores, set only when FillData has to pick the loser itself.
    /// </summary>
    private float playerPoints;
    private float enemyPoints;

    /// <summary>
    /// Static so the panel chosen in OnClickVideo can be read without a reference to this
    /// component.
    /// </summary>
    public static GameObject rewardPanel;

    public void DoubleRewardForVideoClick()
    {

    }

    /// <summary>
    /// loser may be null, and then it is chosen by points. Rounds whose entry is null are skipped,
    /// so their rows keep the text they had and add nothing to the totals.
    /// </summary>
    public void FillData(Character loser)
    {
        for (int i = 0; i < FightManager.me.roundsData.Length; i++)
        {
            if (FightManager.me.roundsData[i] != null)
            {
                healPoints[i].text = greenColor + FightManager.me.roundsData[i].playerHeal.ToString() + endColor + " / " + redColor + FightManager.me.roundsData[i].enemyHeal.ToString() + endColor;
                totalHits[i].text = greenColor + FightManager.me.roundsData[i].playerTotalHits.ToString() + endColor + " / " + redColor + FightManager.me.roundsData[i].enemyTotalHits.ToString() + endColor;
                hitsToTarget[i].text = greenColor + FightManager.me.roundsData[i].playerSuccessHits.ToString() + endColor + " / " + redColor + FightManager.me.roundsData[i].enemySuccessHits.ToString() + endColor;
                KOTimes[i].text = greenColor + FightManager.me.roundsData[i].playerKOnumber.ToString() + endColor + " / " + redColor + FightManager.me.roundsData[i].enemyKOnumber.ToString() + endColor;

                // The totals use successful hits, not total hits, so only hits to the target count
                // toward the decision.
                totalPlayerHeal += FightManager.me.roundsData[i].playerHeal;
                totalHitsPlayer += FightManager.me.roundsData[i].playerSuccessHits;

                totalEnemyHeal += FightManager.me.roundsData[i].enemyHeal;
                totalHitsEnemy += FightManager.me.roundsData[i].enemySuccessHits;
            }
        }

        // Makes the canvases rebuild now with the new texts instead of at the end of the frame.
        Canvas.ForceUpdateCanvases();

        // A null loser sends the result to points; both input objects are switched off so neither
        // side keeps acting while the result is shown.
        if (loser == null)
        {
            CharacterInstantiator.me.CpuInputs.gameObject.SetActive(false);
            CharacterInstantiator.me.PlayerInputs.gameObject.SetActive(false);

            // A successful hit weighs twice as much as a heal point. Example: player heal 30 and
            // 10 hits gives 50; enemy heal 40 and 4 hits gives 48; so the enemy is the loser.
            playerPoints = totalPlayerHeal + totalHitsPlayer * 2;
            enemyPoints = totalEnemyHeal + totalHitsEnemy * 2;

            // The test is strictly greater, so a tie such as 50 against 50 makes the player the
            // loser.
            if (playerPoints > enemyPoints)
            {
                // Looks the fighters up by the scene object names "Enemy" and "Player"; each needs
                // a Character component.
                loser = GameObject.Find("Enemy").GetComponent<Character>();
            }
            else
            {
                loser = GameObject.Find("Player").GetComponent<Character>();
            }
        }

        // The panel appears half a second later, while the saved-data updates below run at once.
        StartCoroutine(LauchAnimation(loser));

        if (FightManager.fightType == FightType.Story)
        {
            // currentCombatIndex is still the index of the fight just played, since it is raised
            // only further down. Values 0, 1 and 2 pick the quarter, semi and final slot, and only
            // element 0 of that slot is written: 2 when the player won, 1 when the player lost.
            if (GameManager.Instance.SavedData.currentCombatIndex == 0)
            {
                GameManager.Instance.SavedData.currentCharacterIndexQuarters[0].winner = !loser.IsPlayable ? 2 : 1;
            }

            if (GameManager.Instance.SavedData.currentCombatIndex == 1)
            {
                GameManager.Instance.SavedData.currentCharacterIndexSemis[0].winner = !loser.IsPlayable ? 2 : 1;
            }

            if (GameManager.Instance.SavedData.currentCombatIndex == 2)
            {
                GameManager.Instance.SavedData.currentCharacterIndexFinal[0].winner = !loser.IsPlayable ? 2 : 1;
            }

            // Only a player win advances currentCombatIndex. StoryFightTree treats index 3 as all
            // three fights won.
            if (!loser.IsPlayable)
            {
                GameManager.Instance.SavedData.currentCombatIndex++;
                winner = true;
            }
            else
            {
                winner = false;
            }
        }

        if (FightManager.fightType == FightType.Survival)
        {
            if (!loser.IsPlayable)
            {
                // Copies the stored fights into a list, appends the current one and writes back a
                // new array that is one longer.
                List<Fight> wonFights = new List<Fight>();

                for (int i = 0; i < GameManager.Instance.SavedData.currentSurvivalFights.Length; i++)
                {
                    wonFights.Add(GameManager.Instance.SavedData.currentSurvivalFights[i]);
                }

                wonFights.Add(FightManager.currentFight);

                GameManager.Instance.SavedData.currentSurvivalFights = wonFights.ToArray();

                GameManager.Instance.SavedData.currentSurvivalRound++;
            }
            else
            {
                // A loss sets survival health to 0, and the round count stays as it was.
                GameManager.Instance.SavedData.survivalModeHealth = 0;
            }

            // This check runs after the win increment, so a win that passes the old best is
            // recorded at once.
            if (GameManager.Instance.SavedData.currentSurvivalRound > GameManager.Instance.SavedData.bestSurvivalRound)
            {
                GameManager.Instance.SavedData.bestSurvivalRound = GameManager.Instance.SavedData.currentSurvivalRound;
            }
        }

        // Shows an interstitial only when the counter has passed 60 and ads are not turned off,
        // then restarts the counter from 0.
        if (AdsManager.Instance.timeForNextFightIntersticial > 60 && !GameManager.Instance.SavedData.noAds)
        {
            AdsManager.Instance.ShowAd("intersticial", string.Empty);
            AdsManager.Instance.timeForNextFightIntersticial = 0;
        }

        // Persists every change made above in one save.
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Waits 0.5 s, then plays the matching sound if sound is on and activates the win or lose
    /// panel; a playable loser means the player lost.
    /// </summary>
    private IEnumerator LauchAnimation(Character loser)
    {
        yield return new WaitForSeconds(0.5f);

        if (loser.IsPlayable)
        {
            if (GameManager.Instance.SavedData.soundOn)
            {
                // The sound object is placed at this component and destroyed after 2 s.
                GameObject sound = Instantiate(loseSound);
                sound.transform.position = transform.position;
                Destroy(sound, 2f);
            }

            lose.SetActive(true);
        }
        else
        {
            if (GameManager.Instance.SavedData.soundOn)
            {
                GameObject sound = Instantiate(winSound);
                sound.transform.position = transform.position;
                Destroy(sound, 2f);
            }
            
            win.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the win panel when it is active, otherwise the lose panel. Adds that panel's
    /// EndFightReward experience to each of the three stats, plus its money, then saves and loads
    /// MainMenu without touching initialMenu or nextFight.
    /// </summary>
    public void GoMainMenu()
    {
        GameObject resultPanel = win.activeSelf ? win : lose;

        GameManager.Instance.SavedData.enduranceExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.speedExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.strenghtExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.money += resultPanel.GetComponent<EndFightReward>().MoneyAmount;

        GameManager.Instance.SaveGame();

        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Gives the same reward as GoMainMenu, then picks the menu MainMenu should open for this fight
    /// type and sets nextFight before saving and loading the scene.
    /// </summary>
    public void NextFight()
    {
        GameObject resultPanel = win.activeSelf ? win : lose;

        GameManager.Instance.SavedData.enduranceExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.speedExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.strenghtExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.money += resultPanel.GetComponent<EndFightReward>().MoneyAmount;

        // Fight types other than these three leave initialMenu unchanged.
        if (FightManager.fightType == FightType.Versus)
        {
            GameManager.Instance.initialMenu = typeof(ArcadeModeCharacterPickScreen);
        }

        if (FightManager.fightType == FightType.Story)
        {
            GameManager.Instance.initialMenu = typeof(StoryProgressScreen);
        }

        if (FightManager.fightType == FightType.Survival)
        {
            GameManager.Instance.initialMenu = typeof(SurvivalProgressScreen);
        }

        GameManager.Instance.nextFight = true;

        GameManager.Instance.SaveGame();

        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Works like NextFight but leaves nextFight untouched.
    /// </summary>
    public void GoFightMenu()
    {
        GameObject resultPanel = win.activeSelf ? win : lose;

        GameManager.Instance.SavedData.enduranceExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.speedExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.strenghtExpirience += resultPanel.GetComponent<EndFightReward>().ExpirienceAmount;
        GameManager.Instance.SavedData.money += resultPanel.GetComponent<EndFightReward>().MoneyAmount;

        if (FightManager.fightType == FightType.Versus)
        {
            GameManager.Instance.initialMenu = typeof(ArcadeModeCharacterPickScreen);
        }

        if (FightManager.fightType == FightType.Story)
        {
            GameManager.Instance.initialMenu = typeof(StoryProgressScreen);
        }

        if (FightManager.fightType == FightType.Survival)
        {
            GameManager.Instance.initialMenu = typeof(SurvivalProgressScreen);
        }

        GameManager.Instance.SaveGame();

        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Stores the active panel, requests the rewarded video with the "doubleReward" tag, and hides
    /// the button so this panel offers the video only once.
    /// </summary>
    public void OnClickVideo(GameObject videoButton)
    {
        rewardPanel = win.activeSelf ? win : lose;
        AdsManager.Instance.ShowAd("rewarded_video", "doubleReward");
        videoButton.SetActive(false);
    }
}
