using Extensions.UnityEngine;
using Extensions.UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stores the logic for showing and storing ratings.
/// </summary>
public class RateMePopup : Popup
{
    /// <summary>
    /// Wrapper to contain all star images.
    /// </summary>
    [Header("Graphic definitions")]
    [SerializeField]
    private Transform starHolder;

    /// <summary>
    /// Star image sprite value for enabled states.
    /// </summary>
    [SerializeField]
    private Sprite enabledStarGraphic;

    /// <summary>
    /// Star image sprite value for disabled states.
    /// </summary>
    [SerializeField]
    private Sprite disabledStarGraphic;

    /// <summary>
    /// The URI of the title on the IOS Store.
    /// </summary>
    [Header("Redirect URI")]
    [SerializeField]
    private string iosGameURI;

    /// <summary>
    /// All star images on scene holder.
    /// </summary>
    private List<Image> starImageList;

    /// <summary>
    /// Currently chosen star count to rate the game.
    /// </summary>
    private int selectedStars = 5;

    protected override void Awake()
    {
        base.Awake();
        // Caches the Image components under the holder, in child order, which decides which stars
        // light up.
        starImageList = new List<Image>(starHolder.ChildrenAsComponents<Image>());
    }

    /// <summary>
    /// Opens the Game URI on Rating.
    /// </summary>
    private void OpenGameURI()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    /// <summary>
    /// Marks the game as rated and saves whatever the score; only a score of 4 or more opens the
    /// store page.
    /// </summary>
    protected override void AcceptingAction()
    {
        GameManager.Instance.SavedData.rated = true;

        if (selectedStars >= 4)
        {
            OpenGameURI();
        }
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Sets the current active star count.
    /// </summary>
    /// <param name="starCount">New active star count.</param>
    public void SetActiveStarCount(int starCount)
    {
        // Star i is lit when i < starCount, so 3 lights the first three stars; 0 or less lights
        // none, and counts above the list size light all.
        selectedStars = starCount;

        for (int i = 0; i < starImageList.Count; i++)
        {
            starImageList[i].sprite = (i < starCount) ? enabledStarGraphic : disabledStarGraphic;
        }
    }
}
