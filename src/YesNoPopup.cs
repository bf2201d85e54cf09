using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Yes - No Popup.
/// </summary>
public class YesNoPopup : Popup
{
    /// <summary>
    /// Message title.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI title;

    /// <summary>
    /// Message box caption.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI caption;

    /// <summary>
    /// Message box accept label.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI acceptLabel;

    /// <summary>
    /// Message box declining label.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI cancelLabel;

    /// <summary>
    /// Data to be used in the popup.
    /// </summary>
    public int data;

    /// <summary>
    /// Whenever the user denied an action using the popup.
    /// </summary>
    public event System.Action OnNegativeResponse = delegate { };

    /// <summary>
    /// Whenever the user accepted an action using the popup.
    /// </summary>
    public event System.Action OnPositiveResponse = delegate { };

    /// <summary>
    /// Whenever the user pressed any button on the popup.
    /// </summary>
    public event System.Action<bool> OnResponse = delegate { };

    /// <summary>
    /// Message box title.
    /// </summary>
    public string TitleText
    {
        get
        {
            return this.title.text;
        }

        set
        {
            this.title.text = value;
        }
    }


    /// <summary>
    /// Gets or sets the message box caption.
    /// </summary>
    public string CaptionText
    {
        get
        {
            return this.caption.text;
        }

        set
        {
            this.caption.text = value;
        }
    }

    /// <summary>
    /// Gets or sets the message box accept label.
    /// </summary>
    public string PositiveButtonText
    {
        get
        {
            return this.acceptLabel.text;
        }

        set
        {
            this.acceptLabel.text = value;
        }
    }

    /// <summary>
    /// Gets or sets the message box declining label.
    /// </summary>
    public string NegativeButtonText
    {
        get
        {
            return this.cancelLabel.text;
        }

        set
        {
            this.cancelLabel.text = value;
        }
    }

    /// <summary>
    /// Action that happens when the accept button gets pressed.
    /// </summary>
    public void AcceptButtonAction()
    {
        // The specific event fires first, then OnResponse, then the popup closes.
        OnPositiveResponse();
        OnResponse(true);
        Close();
    }

    /// <summary>
    /// Action that happens when the cancel button gets pressed.
    /// </summary>
    public void CancelButtonAction()
    {
        // Same order as accept: specific event, then OnResponse with false, then Close.
        OnNegativeResponse();
        OnResponse(false);
        Close();
    }
}
