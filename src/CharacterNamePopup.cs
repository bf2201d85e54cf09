/*
 * Collects a player name of one or two words and saves it. Update re-checks the input text every
 * frame, which rebuilds the words array and enables the start button only for valid input.
 * OnClickStart joins those words with single spaces, stores the result as the saved character name
 * and as boxer 0's name, saves the game and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions.System;
using TMPro;

public class CharacterNamePopup : Popup
{
    private string[] words;
    [SerializeField]
    private Button startButton;
    [SerializeField]
    TextMeshProUGUI inputFieldText;

    public void OnClickStart()
    {
        string sentence = string.Join(" ", words);
        GameManager.Instance.SavedData.characterName = sentence;
        GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name = GameManager.Instance.SavedData.characterName;
        Debug.Log(GameManager.Instance.SavedData.characterName);
        GameManager.Instance.SaveGame();
        Close ();
    }
       
    void Start()
    {
        // The button starts disabled so the field cannot be submitted before the first check.
        startButton.interactable = false;
        Canvas.ForceUpdateCanvases();
    }

    void Update()
    {
        CheckWordsLenght(inputFieldText.text);
    }

    /// <summary>
    /// Input is valid with one or two words of 3 to 9 characters each: "ab" or three words disable
    /// the button, "abc defgh" enables it.
    /// </summary>
    public void CheckWordsLenght(string inputString)
    {
        words = inputString.SplitWords();
        if (words.Length > 2)
        {
            startButton.interactable = false;
        }
        else
        {
            if (words.Length == 1)
            {
                if (words[0].Length >= 3 && words[0].Length <= 9)
                {
                    startButton.interactable = true;
                }
                else
                {
                    startButton.interactable = false;
                }
            }

            if (words.Length == 2)
            {
                if (words[0].Length >= 3 && words[0].Length <= 9
                    && words[1].Length >= 3 && words[1].Length <= 9)
                {
                    startButton.interactable = true;
                }
                else
                {
                    startButton.interactable = false;
                }
            }
            if (words.Length == 0)
            {
                startButton.interactable = false;
            }
        }
        // Words are recased after the check, so what OnClickStart joins is the converted form.
        for (int i = 0; i < words.Length; i++)
        {
            words[i]=words[i].ToRegularCase();
        }
    }
}
