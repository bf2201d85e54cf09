/*
 * Fills a training confirmation popup for the training type held in TrainingModeSelector, in
 * English when the saved language is "en" and in Spanish for any other value. Start picks the
 * title, reads the matching available-training count from the saved data and builds the message
 * around it. The count is wrapped in a rich-text color tag from AmountColor. When the count is
 * zero the start button is disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoTrainPopUp : Popup
{
    public GameObject trainIcon;
    public string trainingType;
    public Sprite strenghtImage;
    public Sprite enduranceImage;
    public Sprite speedImage;
    public Button startButton;

    public TextMeshProUGUI title;
    public TextMeshProUGUI content;
    /// <summary>
    /// Stays 0 if the training type matches none of the three branches, so the start button is then
    /// disabled as well.
    /// </summary>
    private int trainingsAmount;

    private void Start()
    {
        if(GameManager.Instance.SavedData.language == "en")
        {
            if (TrainingModeSelector.trainingType == TrainingType.Strenght)
            {
                title.text = "Strenght Training";
                trainingsAmount = GameManager.Instance.SavedData.availableStrengthTrainings;
                // With 3 trainings left this builds "You have <color=#00FF2CFF>3</color> more
                // ...", so only the number is tinted. The closing tag here pairs with the opening
                // tag returned by AmountColor.
                content.text = "You have " + AmountColor(trainingsAmount) + trainingsAmount + "</color> more strenght trainings availables. Do you want to go train now?.";
                
                
            }
            else if (TrainingModeSelector.trainingType == TrainingType.Speed)
            {
                title.text = "Speed Training";
                trainingsAmount = GameManager.Instance.SavedData.availableSpeedTraining;
                content.text = "You have " + AmountColor(trainingsAmount) + trainingsAmount + "</color> more speed trainings availables. Do you want to go train now?.";
                
            }
            else if (TrainingModeSelector.trainingType == TrainingType.Endurance)
            {
                title.text = "Endurance Training";
                trainingsAmount = GameManager.Instance.SavedData.availableEnduranceTraining;
                content.text = "You have " + AmountColor(trainingsAmount) + trainingsAmount + "</color> more endurance trainings availables. Do you want to go train now?.";
                
            }
        }
        else
        {
            if (TrainingModeSelector.trainingType == TrainingType.Strenght)
            {
                title.text = "Entrenamiento de fuerza";
                trainingsAmount = GameManager.Instance.SavedData.availableStrengthTrainings;
                content.text = "Tienes " + AmountColor(trainingsAmount) + trainingsAmount + "</color> entrenamientos de fuerza disponibles. ¿Quieres ir a entrenar ahora?.";
                
            }
            else if (TrainingModeSelector.trainingType == TrainingType.Speed)
            {
                title.text = "Entrenamiento de velocidad";
                trainingsAmount = GameManager.Instance.SavedData.availableSpeedTraining;
                content.text = "Tienes " + AmountColor(trainingsAmount) + trainingsAmount + "</color> entrenamientos de velocidad disponibles. ¿Quieres ir a entrenar ahora?.";
                
            }
            else if (TrainingModeSelector.trainingType == TrainingType.Endurance)
            {
                title.text = "Entrenamiento de resistencia";
                trainingsAmount = GameManager.Instance.SavedData.availableEnduranceTraining;
                content.text = "Tienes " + AmountColor(trainingsAmount) + trainingsAmount + "</color> entrenamientos de resistencia disponibles. ¿Quieres ir a entrenar ahora?.";
                
            }
        }
        title.fontStyle = FontStyles.Underline;
        // Forces the canvases to update now, so the new texts and the underline are laid out
        // before the next frame.
        Canvas.ForceUpdateCanvases();
        if (trainingsAmount == 0)
        {
            startButton.interactable = false;
        }
    }

    /// <summary>
    /// Returns only an opening color tag, and each caller must close it with "&lt;/color&gt;". Zero
    /// gives red; any other value, negatives included, gives green.
    /// </summary>
    string AmountColor(int amount)
    {
        if (amount == 0)
            return "<color=#FF0000>";

        //green color
        return "<color=#00FF2CFF>";
    }
}
