using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gym menu: each training button asks through <see cref="GoTrainPopUp"/>, and accepting spends one
/// training of that type and opens the training scene.
/// </summary>
public class GymScreen : BaseScreen
{
    /// <summary>
    /// Entering the gym runs the daily update: once a day the trainings are refilled to 3 and the
    /// experience decays.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GameManager.Instance.SavedData.CheckTimeForExpiriencePenalty();
        GameManager.Instance.SaveGame();
    }

    public void StrenghtButtonAction()
    {
        AskToTrain(TrainingType.Strenght);
    }

    public void EnduranceButtonAction()
    {
        AskToTrain(TrainingType.Endurance);
    }

    public void SpeedButtonAction()
    {
        AskToTrain(TrainingType.Speed);
    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }

    /// <summary>
    /// The popup reads the type in its Start, so it is set before the popup is shown.
    /// </summary>
    private void AskToTrain(TrainingType type)
    {
        TrainingModeSelector.trainingType = type;
        PopupManager.Instance.ShowPopup<GoTrainPopUp>().OnPopupAccept += StartTraining;
    }

    /// <summary>
    /// The popup disables its start button when none of the type is left, so this spends one.
    /// </summary>
    private static void StartTraining()
    {
        SavedData data = GameManager.Instance.SavedData;

        if (TrainingModeSelector.trainingType == TrainingType.Strenght)
            data.availableStrengthTrainings--;
        else if (TrainingModeSelector.trainingType == TrainingType.Endurance)
            data.availableEnduranceTraining--;
        else
            data.availableSpeedTraining--;

        GameManager.Instance.SaveGame();
        SceneManager.LoadScene("TrainingScene");
    }
}
