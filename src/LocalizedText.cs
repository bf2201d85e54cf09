/*
 * Keeps a TextMeshPro label showing the translation of originalKey. Awake fills it for the current
 * language and subscribes to Localization.OnLanguageChanged, UpdateText refills it on each change,
 * and OnDestroy unsubscribes; both fill paths apply UnescapeBasic when unescape is set.
 */
using Extensions.System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField]
    private string originalKey;
    [SerializeField]
    private bool unescape;

    private void Awake()
    {
        var currentLanguageCode = Localization.CurrentLanguage;

        var tmpText = GetComponent<TextMeshProUGUI>();
        Localization.OnLanguageChanged += UpdateText;
        tmpText.text = Localization.GetString(currentLanguageCode, originalKey);
        if (unescape)
        {
            tmpText.text = tmpText.text.UnescapeBasic();
        }
    }

    private void OnDestroy()
    {
        // The event is static, so without this it would keep calling a destroyed component.
        Localization.OnLanguageChanged -= UpdateText;
    }

    private void UpdateText(string languageCode)
    {
        var tmpText = GetComponent<TextMeshProUGUI>();
        tmpText.text = Localization.GetString(languageCode, originalKey);
        if (unescape)
        {
            tmpText.text = tmpText.text.UnescapeBasic();
        }
    }

    public void SetKey(string key)
    {
        // This only stores the key; the label keeps its text until the next language change.
        originalKey = key;
    }
}
