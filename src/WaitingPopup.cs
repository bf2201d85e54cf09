using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Waiting Popup.
/// </summary>
public class WaitingPopup : Popup
{


    /// <summary>
    /// Message box caption.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI caption;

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
    /// Lets outside code close the popup without a user action.
    /// </summary>
    public void ForceClose()
	{
        Close();
	}


    /// <summary>
    /// Rebuilds layout so the caption is measured before the first frame draws.
    /// </summary>
    void Start()
    {
        Canvas.ForceUpdateCanvases();
    }
}
