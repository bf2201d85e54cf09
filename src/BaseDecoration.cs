using Extensions.UnityEngine.UI;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simplified decoration abstraction layer.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BaseDecoration : MonoBehaviour
{
    /// <summary>
    /// Animator component.
    /// </summary>
    protected Animator animator;

    /// <summary>
    /// Canvas group component.
    /// </summary>
    protected CanvasGroup canvasGroup;

    /// <summary>
    /// Amount of seconds the decoration will live for after hide it.
    /// </summary>
    [SerializeField]
    protected float destructionTime = 1f;

    /// <summary>
    /// Gets or sets if the screen is interactable...
    /// </summary>
    public bool Interactable
    {
        // Reads the cached group, so it is null until Awake or the setter has run.
        get
        {
            return canvasGroup.interactable;
        }

        set
        {
            // Fetches the group lazily so setting this works even before Awake.
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }

            if (value)
            {
                canvasGroup.EnableAllInteraction();
            }
            else
            {
                canvasGroup.DisableAllInteraction();
            }
        }
    }

    /// <summary>
    /// Value on the animator to use as the shown value.
    /// </summary>
    protected bool Shown
    {
        // The setter is empty, so assigning Shown changes nothing in the animator.
        get
        {
            return animator.GetBool("Shown");
        }

        set
        {

        }
    }
    // Use this for initialization
    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();

        // The Animator is optional; without one, showing and hiding only toggle the canvas group.
        if (animator != null)
        {
            animator.SetBool("Shown", true);
        }

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        if (animator != null)
        {
            animator.SetBool("Shown", false);
        }

        // Turning interaction and raycasts off stops clicks during the hide animation; the object
        // itself is not destroyed here.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// Returns true by default, so a decoration shows on every screen unless a subclass overrides
    /// this.
    /// </summary>
    public virtual bool VisibleInScreen(int screenIndex)
    {
        return true;
    }
}
