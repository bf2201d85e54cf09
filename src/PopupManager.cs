using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Instantiates popup prefabs under childCanvas and reports each newly opened popup through
/// OnPopupOpen.
/// </summary>
[Prefab("Managers/PopupManager", true)]
public class PopupManager : Singleton<PopupManager>
{
    [SerializeField]
    private Canvas childCanvas;
    
    [SerializeField]
    private List<Popup> popupWindowPrefabs;

    public event Action<Popup> OnPopupOpen = (Popup a) => {};

    public bool HasPopup<T>()
        where T : Popup
    {
        // GetComponentInChildren skips inactive objects, so disabled popups are not counted.
        return childCanvas.GetComponentInChildren<T>() != null;
    }

    public T GetPopup<T>()
        where T : Popup
    {
        var currentOpenedPopup = childCanvas.GetComponentInChildren<T>();
        if (currentOpenedPopup != null)
            return currentOpenedPopup;
        return null;
    }
    /// <summary>
    /// Shows the popup inside the canvas and return the script
    /// </summary>
    /// <returns>The popup.</returns>
    /// <param name="popupIndex">Popup index.</param>
    public Popup ShowPopup(int popupIndex)
    {
        // An index outside popupWindowPrefabs throws.
        Popup popup = Instantiate<Popup>(popupWindowPrefabs[popupIndex]);
        // worldPositionStays is false so the prefab keeps its local layout inside the canvas.
        popup.transform.SetParent(childCanvas.transform, false);

        OnPopupOpen(popup);

        return popup;
    }

    /// <summary>
    /// Shows instantiate a popup
    /// </summary>
    /// <returns>The popup returns it's script if it finds any.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public T ShowPopup<T>()
        where T : Popup
    {
        for (int i = 0; i < popupWindowPrefabs.Count; ++i)
        {
            // The first prefab carrying T wins. If none carries it, the method returns null.
            T popup = popupWindowPrefabs[i].GetComponent<T>();
            if (popup != null)
            {
                Popup instantiatedWindow = Instantiate<Popup>(popupWindowPrefabs[i]);
                instantiatedWindow.transform.SetParent(childCanvas.transform, false);

                OnPopupOpen(instantiatedWindow);

                var popupComponent = instantiatedWindow.GetComponent<T>();
                return popupComponent;
            }
        }
        return null;
    }

    /// <summary>
    /// Shows instantiate a popup only once
    /// </summary>
    /// <returns>The popup returns it's script if it finds any.</returns>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public T ShowPopupOnce<T>(string identifier)
        where T : Popup
    {
        // For example, identifier "Intro" gives the key "PopupManager.OneTimePopups.Intro".
        string keyName = "PopupManager.OneTimePopups." + identifier;

        if (!PlayerPrefs.HasKey(keyName))
        {
            // The key is written before showing, so the popup counts as shown even if ShowPopup<T>
            // finds no prefab.
            PlayerPrefs.SetInt(keyName, 1);

            return ShowPopup<T>();
        }

        return null;
    }
}
