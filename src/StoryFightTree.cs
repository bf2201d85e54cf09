/*
 * Builds and restores the story-mode bracket of four quarter-final fights, two semi-finals and one
 * final, shown as boxer portraits. Awake calls SetUpCuartos, which creates or reloads the quarters
 * and then branches on SavedData.currentCombatIndex. At 0 it stops at the quarters; otherwise
 * unresolved CPU fights get random winners and SetUpSemis runs, which stops at index 1 or goes on
 * to SetUpFinal. The round reached is saved and becomes currentFight, and past the final the
 * champion is shown and the bracket state is reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public  class StoryFightTree : MonoBehaviour
{
    /// <summary>
    /// This is a scratch field written by CreateFight and NextFight; SetUpSemis and SetUpFinal
    /// assign it too, while SetUpCuartos uses a local of the same name.
    /// </summary>
    Fight fight;
    public static StoryFightTree me;
    public GameObject portraitWinner;
    public Image storyChapterPreview;
    public TextMeshProUGUI stageText;
    /// <summary>
    /// Needs eight slots, two per quarter fight, as semis needs four and final two; each slot's
    /// first child is the marker turned on for a decided fight.
    /// </summary>
    public List<GameObject> portraitCuartos = new List<GameObject>();
    public List<GameObject> portraitSemis = new List<GameObject>();
    public List<GameObject> portraitFinal = new List<GameObject>();
    public List<Fight> cuartos = new List<Fight>();
    public List<Fight> semis = new List<Fight>();
    public List<Fight> final = new List<Fight>();
    public Fight currentFight;
    public bool championshipLevelEnded;
    /// <summary>
    /// Boxers 1 to 11 in a random order, drawn when a bracket is created; its seven opponents are
    /// the first seven, so none appears twice.
    /// </summary>
    List<int> opponents;
    void Awake()
    {
        me = this;
        SetUpCuartos(true);
        // Both the preview and the shown number come from currentStoryModeChapter, so chapter 0
        // reads "Stage 1", or "Fase 1" for any language other than en.
        storyChapterPreview.sprite = GameManager.Get<StageManager>().stageSet.Stages[GameManager.Instance.SavedData.currentStoryModeChapter].Preview;
        stageText.text = GameManager.Instance.SavedData.language == "en" ?
            ("Stage " + (GameManager.Instance.SavedData.currentStoryModeChapter + 1)) :
             ("Fase " + (GameManager.Instance.SavedData.currentStoryModeChapter + 1));
    }

    /// <summary>
    /// Builds quarter fight i, where i is even, 0 to 6. i 0 draws a fresh opponents order and pairs
    /// boxer 0 with opponents[0]; later calls pair opponents[i-1] with opponents[i], e.g. i 4 gives
    /// opponents[3] vs opponents[4]. Calls must therefore begin with i 0.
    /// </summary>
    Fight CreateFight(int i, int level)
    {
        fight = new Fight();
        fight.championshipLeveL = GameManager.Instance.SavedData.prestige;
        fight.stageLeveL = level;
        if (i == 0)
        {
            opponents = Enumerable.Range(1, 11).OrderBy(id => UnityEngine.Random.value).ToList();
            fight.characterIdentifier1 = 0;
            fight.characterIdentifier2 = opponents[0];
        }
        else
        {
            fight.characterIdentifier1 = opponents[i - 1];
            fight.characterIdentifier2 = opponents[i];
        }
        fight.winner = 0;
        return fight;
    }

    /// <summary>
    /// Pairs the boxer advancing from each of two fights: winner 1 sends characterIdentifier2 on,
    /// any other value sends characterIdentifier1. Example: (3 vs 7, winner 1) and (5 vs 2, winner
    /// 2) give 7 vs 5.
    /// </summary>
    Fight NextFight(Fight[] fights, int level)
    {
        fight = new Fight();
        fight.championshipLeveL = GameManager.Instance.SavedData.prestige;
        fight.stageLeveL = level;
        fight.characterIdentifier1 = fights[0].winner == 1 ? fights[0].characterIdentifier2 : fights[0].characterIdentifier1;
        fight.characterIdentifier2 = fights[1].winner == 1 ? fights[1].characterIdentifier2 : fights[1].characterIdentifier1;
        fight.winner = 0;
        return fight;
    }

    /// <summary>
    /// Fills cuartos, with j counting fights, either by creating them or by reading the saved array
    /// in order. It sets both portraits of each pair, marks decided fights, then branches on
    /// currentCombatIndex.
    /// </summary>
    void SetUpCuartos(bool firstTime)
    {
        cuartos.Clear();
        int j = 0;

        for (int i = 0; i < 8; i++)
        {
            // Only even i is used, so i is the first portrait slot of a pair and i+1 the second.
            if (i == 0 || i % 2 == 0)
            {
                Fight fight;
                // An empty saved quarters array means a new bracket; otherwise all four saved
                // fights are reused in order.
                if (GameManager.Instance.SavedData.currentCharacterIndexQuarters.Length < 1)
                {
                    Debug.Log("CREATE");
                    fight = CreateFight(i, 1);
                }
                else
                {
                    fight = GameManager.Instance.SavedData.currentCharacterIndexQuarters[j];
                }
                j++;

                // Boxers is indexed by character identifier, so it must hold entries 0 to 11.
                portraitCuartos[i].GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[fight.characterIdentifier1].CharacterInfo.Portrait;
                portraitCuartos[i + 1].GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[fight.characterIdentifier2].CharacterInfo.Portrait;
                cuartos.Add(fight);
                if (fight.winner != 0)
                {
                    int winnerSlot = fight.winner == 1 ? i : i + 1;
                    // Slot 0 is boxer 0's portrait, and its marker is never turned on here.
                    if (winnerSlot != 0)
                        portraitCuartos[winnerSlot].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        }
        // At index 0 the player's quarter fight is next, so the array is saved and cuartos[0]
        // becomes current.
        if (GameManager.Instance.SavedData.currentCombatIndex == 0)
        {
            GameManager.Instance.SavedData.currentCharacterIndexQuarters = cuartos.ToArray();
            GameManager.Instance.SaveGame();
            currentFight = cuartos[0];
            championshipLevelEnded = false;
        }
        else
        {
            if (GameManager.Instance.SavedData.currentCharacterIndexQuarters.Length > 1)
            {
                // Fights 1 to 3 are CPU against CPU, and any without a winner gets 1 or 2, since
                // Range excludes 3. The marker slot is 2i or 2i+1, e.g. fight 2 with winner 2
                // lights slot 5. Fight 0 keeps its saved result.
                for (int i = 1; i < j; i++)
                {
                    if (GameManager.Instance.SavedData.currentCharacterIndexQuarters[i].winner < 1)
                    {
                        GameManager.Instance.SavedData.currentCharacterIndexQuarters[i].winner = UnityEngine.Random.Range(1, 3);
                    }
                    if (GameManager.Instance.SavedData.currentCharacterIndexQuarters[i].winner != 0)
                    {
                        int winnerSlot = GameManager.Instance.SavedData.currentCharacterIndexQuarters[i].winner == 1 ? (2 * i) : (2 * i) + 1;
                        if (winnerSlot != 0)
                            portraitCuartos[winnerSlot].transform.GetChild(0).gameObject.SetActive(true);
                    }
                }

                // The random winners are written into SavedData first because new semis read the
                // quarters from there through NextFight.
                SetUpSemis(true);
            }
        }
    }
    
    void SetUpSemis(bool firstTime)
    {
        semis.Clear();
        int j = 0;
        for (int i = 0; i < 4; i++)
        {
            if (i == 0 || i % 2 == 0)
            {
                // New semis pair quarters 0 and 1 when i is 0, and quarters 2 and 3 when i is 2,
                // at stage level 2.
                if (GameManager.Instance.SavedData.currentCharacterIndexSemis.Length < 1)
                {
                    Fight[] fights = new Fight[]
                    {
                    GameManager.Instance.SavedData.currentCharacterIndexQuarters[i],
                    GameManager.Instance.SavedData.currentCharacterIndexQuarters[i + 1]
                    };

                    fight = NextFight(fights, 2);
                }
                else
                {
                    fight = GameManager.Instance.SavedData.currentCharacterIndexSemis[j];
                }
                j++;
                portraitSemis[i].GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[fight.characterIdentifier1].CharacterInfo.Portrait;
                portraitSemis[i + 1].GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[fight.characterIdentifier2].CharacterInfo.Portrait;
                semis.Add(fight);
                if (fight.winner != 0)
                {
                    int winnerSlot = fight.winner == 1 ? i : i + 1;
                    portraitSemis[winnerSlot].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        }
        // At index 1 the semis are saved and semis[0] becomes current; winner 1 on it brings up
        // YouDefeatedPopUp.
        if (GameManager.Instance.SavedData.currentCombatIndex == 1)
        {
            GameManager.Instance.SavedData.currentCharacterIndexSemis = semis.ToArray();
            GameManager.Instance.SaveGame();
            currentFight = semis[0];
            championshipLevelEnded = false;
            if (currentFight.winner == 1)
            {
                PopupManager.Instance.ShowPopup<YouDefeatedPopUp>();
            }
        }
        else
        {

            // Later indexes rely on a saved semis array with two entries. The CPU semi-final gets
            // a random winner if it has none, lighting slot 2 or 3, before the final is built.
            if (GameManager.Instance.SavedData.currentCharacterIndexSemis[1].winner < 1)
            {
                GameManager.Instance.SavedData.currentCharacterIndexSemis[1].winner = UnityEngine.Random.Range(1, 3);
            }
            if (GameManager.Instance.SavedData.currentCharacterIndexSemis[1].winner != 0)
            {
                int winnerSlot = GameManager.Instance.SavedData.currentCharacterIndexSemis[1].winner == 1 ? 2 : 3;
                if (winnerSlot != 0)
                    portraitSemis[winnerSlot].transform.GetChild(0).gameObject.SetActive(true);
            }
            SetUpFinal(true);
        }
    }

    void SetUpFinal(bool firstTime)
    {
        final.Clear();
        int j = 0;
        for (int i = 0; i < 2; i++)
        {
            if (i == 0 || i % 2 == 0)
            {
                // The loop body runs only for i 0, so the final pairs the boxers advancing from
                // semis 0 and 1 at stage level 3.
                if (GameManager.Instance.SavedData.currentCharacterIndexFinal.Length < 1)
                {
                    Fight[] fights = new Fight[] { GameManager.Instance.SavedData.currentCharacterIndexSemis[i], GameManager.Instance.SavedData.currentCharacterIndexSemis[i + 1] };
                    fight = NextFight(fights, 3);
                }
                else
                {
                    fight = GameManager.Instance.SavedData.currentCharacterIndexFinal[j];
                }
                j++;
                portraitFinal[i].GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[fight.characterIdentifier1].CharacterInfo.Portrait;
                portraitFinal[i + 1].GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[fight.characterIdentifier2].CharacterInfo.Portrait;
                final.Add(fight);
                if (fight.winner != 0)
                {
                    int winnerSlot = fight.winner == 1 ? i : i + 1;
                    portraitFinal[winnerSlot].transform.GetChild(0).gameObject.SetActive(true);
                }
                // This popup check runs for every combat index, unlike the semi-final one.
                if(fight.winner == 1)
                {
                    PopupManager.Instance.ShowPopup<YouDefeatedPopUp>();
                }

            }
        }
        // Index 2 saves the final and makes it current; any higher index is treated as a finished
        // final.
        if (GameManager.Instance.SavedData.currentCombatIndex == 2)
        {
            GameManager.Instance.SavedData.currentCharacterIndexFinal = final.ToArray();
            GameManager.Instance.SaveGame();
            currentFight = final[0];
            championshipLevelEnded = false;
        }
        else
        {
            // The champion follows NextFight's rule, where winner 1 means characterIdentifier2.
            int championId = GameManager.Instance.SavedData.currentCharacterIndexFinal[0].winner == 1 ?
                GameManager.Instance.SavedData.currentCharacterIndexFinal[0].characterIdentifier2 : GameManager.Instance.SavedData.currentCharacterIndexFinal[0].characterIdentifier1;

            portraitWinner.GetComponent<Image>().sprite = GameManager.Get<BoxerManager>().boxerSet.Boxers[championId].CharacterInfo.Portrait;
            championshipLevelEnded = true;
            Debug.Log("PEPE MIERDA MEMEMEMEMEM ");
            // Empty arrays and index 0 make the next SetUpCuartos create a new bracket.
            GameManager.Instance.SavedData.currentCharacterIndexFinal = new Fight[0];
            GameManager.Instance.SavedData.currentCharacterIndexSemis = new Fight[0];
            GameManager.Instance.SavedData.currentCharacterIndexQuarters = new Fight[0];
            GameManager.Instance.SavedData.currentCombatIndex = 0;
     
        }
    }
}
