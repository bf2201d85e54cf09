/*
 * Shows stage 0 on Start. If GameManager's nextFight flag is set, it goes straight to the fight
 * and clears the flag. Arrow buttons step through the stage set. Continue stores the chosen
 * stage's info in FightManager's static field and loads FightScene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Extensions.System;
public class StagePickScreen : BaseScreen
{
    [SerializeField]
    private TextMeshProUGUI stageName;
    [SerializeField]
    private Image stagePreview;

    private int currentStage;

	void Start ()
    {
        // A direction of 0 just loads the current stage's preview and name.
        NextStage(0);
        if (GameManager.Instance.nextFight)
        {
            OnContinueButtonAction();
            // LoadScene finishes later in the frame, so the flag is still cleared here.
            GameManager.Instance.nextFight = false;
        }
	}

    public void NextStage(int direction)
    {
        // The index is reduced by Mod over the stage count before it is used to look up a stage.
        currentStage = (currentStage + direction).Mod(GameManager.Get<StageManager>().stageSet.Count);
        stagePreview.sprite = GameManager.Get<StageManager>().GetGameStage(currentStage).Preview;
        stageName.text = GameManager.Get<StageManager>().GetGameStage(currentStage).Name;

    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }

    public void OnContinueButtonAction()
    {
        SetUpFight();
        SceneManager.LoadScene("FightScene");
    }

    void SetUpFight()
    {
        FightManager.stage = GameManager.Get<StageManager>().GetGameStage(currentStage).StageInfo;

    }
}
