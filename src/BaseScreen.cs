using System.Collections;
using UnityEngine;
/// <summary>
/// Main abstraction layer for all game screens.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BaseScreen : MonoBehaviour
{
    /// <summary>
    /// If banner needed show banner in this screen.
    /// </summary>
    public bool showBanner;
    /// <summary>
    /// Background sprite for the current screen.
    /// </summary>
    [SerializeField]
    protected Sprite background;

    /// <summary>
    /// Animation holder to dissapear all the screen.
    /// </summary>
    protected Animator animator;

    /// <summary>
    /// Interactable object.
    /// </summary>
    protected CanvasGroup canvasGroup;

    /// <summary>
    /// Amount of seconds the popup will live for after hide it.
    /// </summary>
    [SerializeField]
    protected float destructionTime = 1f;

    /// <summary>
    /// Gets the sprite that represents the background for this screen.
    /// </summary>
    public Sprite Background
    {
        get
        {
            return background;
        }
    }

    // Use this for initialization
    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();

        // The Animator is optional, as in BaseDecoration.
        if (animator != null)
        {
            animator.SetBool("Shown", true);
        }

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        // OnShow runs inside Awake, so overrides run before Start on any component.
        OnShow();

    }

    /// <summary>
    /// Animator hide call to close the screen.
    /// </summary>
    public void Hide()
    {
        if (animator != null)
        {
            animator.SetBool("Shown", false);
        }
        // Every screen destroys the banner when it hides, whatever showBanner is set to.
        AdsManager.Instance.DestroyBanner();
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        OnHide();

        // Destroys the screen after destructionTime seconds, 1 by default, so the hide animation
        // can finish.
        StartCoroutine(StartAutoDestruction());
    }

    public virtual void OnHide()
    {

    }

    public virtual void OnShow()
    {

    }

    /// <summary>
    /// Destroys the screen just after a certain amount of seconds.
    /// </summary>
    /// <returns>The screen.</returns>
    private IEnumerator StartAutoDestruction()
    {
        // The wait uses scaled time, so it stalls while timeScale is 0.
        yield return new WaitForSeconds(destructionTime);
        Destroy(this.gameObject);
    }
}
