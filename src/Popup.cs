using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base window. Accepting and closing call the subclass hook first, then the public event, then
/// hide the window and destroy it.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Popup : MonoBehaviour
{
    [SerializeField]
    protected Animator popupPanelAnimator;

    [SerializeField]
    protected Button acceptButton;
    [SerializeField]
    protected Button closeButton;

    protected CanvasGroup canvasGroup;

    [SerializeField]
    protected bool closeOnAccept = true;

    // NOTE: These are events that will always be triggered
    public event Action OnPopupAccept = () => { };
    /// <summary>
    /// Both events start with an empty handler, so invoking them never needs a null check.
    /// </summary>
    public event Action OnPopupClose = () => { };
    
    /// <summary>
    /// Gets or sets the state of the popup.
    /// </summary>
    /// <value><c>true</c> if it's as open</value>
    public bool Shown
    {
        get { return popupPanelAnimator.GetBool("Shown"); }
        set { SetOpenedState(value); }
    }

    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        if (acceptButton != null)
            acceptButton.onClick.AddListener(Accept);

        if (closeButton != null)
            closeButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// Sets the open state of this popup
    /// </summary>
    /// <param name="opened">If true, sets the popup to visible and enabled. Otherwise, it becomes hidden and disabled.</param>
    protected void SetOpenedState(bool opened)
    {
        if (popupPanelAnimator != null)
            popupPanelAnimator.SetBool("Shown", opened);

        // While hidden, clicks pass through to whatever is underneath.
        canvasGroup.blocksRaycasts = opened;
        canvasGroup.interactable = opened;
    }

    /// <summary>
    /// Called on popup close.
    /// </summary>
    protected virtual void ClosingAction()
    {
    }

    /// <summary>
    /// Called on popup accept.
    /// </summary>
    protected virtual void AcceptingAction()
    {
    }

    /// <summary>
    /// Taken if the accept button has been clicked.
    /// </summary>
    protected void Accept()
    {
        // The subclass hook runs before listeners are told about the accept.
        AcceptingAction();

        OnPopupAccept();

        if (closeOnAccept)
            Close();
    }

    /// <summary>
    /// Taken if the close button has been clicked.
    /// </summary>
    protected void Close()
    {
        ClosingAction();

        OnPopupClose();

        SetOpenedState(false);
        // The delay leaves time for the hide animation. Until it ends, the object is still found
        // by PopupManager.HasPopup.
        Destroy(gameObject, 0.5f);
    }
}
