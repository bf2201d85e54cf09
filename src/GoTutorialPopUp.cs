/*
 * Offers the tutorial. Going to it sets up a tutorial fight in the static FightManager fields and
 * loads the "Tutorial" scene. Skipping it shows a warning; confirming that warning marks the
 * tutorial done, saves the game and opens the character name popup. Both paths close this popup
 * first and wait 0.4 seconds in a coroutine on this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoTutorialPopUp : Popup
{
    public GameObject dodgeWarning;

    public void OnClickGoTutorial()
    {
        // Boxer 1 becomes the foe and boxer 0 the player, on stage 2, with every gloves and pants
        // ID reset to 0.
        FightManager.enemy = GameManager.Get<BoxerManager>().boxerSet.Boxers[1].CharacterInfo;
        FightManager.player = GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo;
        FightManager.stage = GameManager.Get<StageManager>().stageSet.Stages[2].StageInfo;
        FightManager.fightType = FightType.Tutorial;
        FightManager.glovesFoeID = 0;
        FightManager.pantsFoeID = 0;
        FightManager.glovesPlayerID = 0;
        FightManager.pantsPlayerID = 0;
        Close();
        StartCoroutine(GoTutorial());
    }

    public void OnClickDodge()
    {
        dodgeWarning.SetActive(true);
    }

    public void OnClickDodgeTutorialWarining()
    {
        // The flag is set and saved before this popup closes, so the skip is already stored when
        // the name popup appears.
        GameManager.Instance.SavedData.isTutorialDone = true;
        GameManager.Instance.SaveGame();
        Close();
        StartCoroutine(ShowSelectNamePopUp());

    }

    public IEnumerator ShowSelectNamePopUp()
    {
        yield return new WaitForSeconds(0.4f);
        PopupManager.Instance.ShowPopup<CharacterNamePopup>();
    }

    void Start()
    {
        Canvas.ForceUpdateCanvases();
    }

    IEnumerator GoTutorial()
	{
        yield return new WaitForSeconds(0.4f);
        SceneManager.LoadScene("Tutorial");
	}
}
