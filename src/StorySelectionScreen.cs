/*
 * Builds the story chapter picker from saved progress. It shows the championship name in English
 * or Spanish by prestige index, lights stars up to that prestige, and marks chapter buttons as
 * won, current or locked against the saved chapter. Picking a chapter highlights its button and
 * enables Continue. Continue hands the chapter to StoryModeManager, stores its identifier as the
 * saved current chapter and opens the story progress screen.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StorySelectionScreen : BaseScreen
{
    [SerializeField]
    private GameObject[] stars;
    [SerializeField]
    private TextMeshProUGUI championshipLevel;
    [SerializeField]
    private StoryChapter[] chapters;
    [SerializeField]
    private AutoSineScale_Rect[] buttons;
    [SerializeField]
    private Button continueButton;
    private StoryChapter selectedChapter;

    protected override void Awake()
    {
        base.Awake();
        // Continue stays disabled until ChapterButtonAction sets a chapter, because
        // ContinueButtonAction dereferences selectedChapter.
        selectedChapter = null;
        continueButton.interactable = false;
        // A language of "en" picks the English names and any other value the Spanish ones;
        // prestige is the index into either array.
        championshipLevel.text = GameManager.Instance.SavedData.language == "en" ?
            GameManager.Instance.engChampionshipNames[GameManager.Instance.SavedData.prestige] :
            GameManager.Instance.espChampionshipNames[GameManager.Instance.SavedData.prestige];

        for (int i = 0; i < stars.Length; i++)
        {
            // Stars up to and including prestige light up: prestige 2 shows stars 0, 1 and 2.
            bool active = i <= GameManager.Instance.SavedData.prestige;
            stars[i].SetActive(active);
        }

        // With the current chapter at 2, buttons 0 and 1 show won and are disabled, button 2 is
        // clickable, and buttons 3 and above are locked; only the current chapter can be picked.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i < GameManager.Instance.SavedData.currentStoryModeChapter)
            {
                buttons[i].GetComponent<Button>().interactable = false;
                buttons[i].won.SetActive(true);
                buttons[i].locked.SetActive(false);
            }
            if (i > GameManager.Instance.SavedData.currentStoryModeChapter)
            {
                buttons[i].GetComponent<Button>().interactable = false;
                buttons[i].locked.SetActive(true);
                buttons[i].won.SetActive(false);
            }
            if (i == GameManager.Instance.SavedData.currentStoryModeChapter)
            {
                buttons[i].GetComponent<Button>().interactable = true;
                buttons[i].locked.SetActive(false);
                buttons[i].won.SetActive(false);
            }
        }
    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }

    public void ContinueButtonAction()
    {
        var storyModeManager = GameManager.Get<StoryModeManager>();
        Debug.Log(storyModeManager);
        GameManager.Get<StoryModeManager>().selectedChapter = selectedChapter;
        // Updates saved data in memory; no save is triggered here.
        GameManager.Instance.SavedData.currentStoryModeChapter = selectedChapter.Identifier;
        Debug.Log("SET TO:"+ GameManager.Instance.SavedData.currentStoryModeChapter);
        ScreenManager.Instance.ShowScreen<StoryProgressScreen>();
    }

    public void ChapterButtonAction(int chapterIndex)
    {
        selectedChapter = chapters[chapterIndex];
        for (int i = 0; i < transform.childCount; i++)
        {
            // The chosen button pulses with amplitude 0.04 around a 1.02 scale offset; the others
            // get zero amplitude at scale one.
            buttons[i].Amplitude = chapterIndex == i ? Vector3.one * 0.04f : Vector3.zero;
            buttons[i].Offset = chapterIndex == i ? Vector3.one * 1.02f : Vector3.one;
        }
        continueButton.interactable = true;
    }
}
