/*
 * Exposes the title, caption and button label of a one-button message popup as string properties
 * that read and write the TextMeshPro texts directly.
 */
using TMPro;
using UnityEngine;


public class MessageBoxPopup : Popup
{
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI caption;
    [SerializeField]
    private TextMeshProUGUI buttonLabel;

    public string TitleText
    {
        get
        {
            return title.text;
        }

        set
        {
            title.text = value;
        }
    }

    public string CaptionText
    {
        get
        {
            return caption.text;
        }

        set
        {
            caption.text = value;
        }
    }

    public string ButtonText
    {
        get
        {
            return buttonLabel.text;
        }

        set
        {
            buttonLabel.text = value;
        }
    }
}
