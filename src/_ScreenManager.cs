/*
 * Switches the interface between screen prefabs and keeps decoration prefabs and a secondary
 * background image in step with the shown screen. Every ShowScreen overload resolves to an index
 * in the screens list and starts the switching coroutine. That coroutine hides decorations that
 * don't belong to the target screen and spawns missing ones, hides the existing screens, and waits
 * a delay unless an instant change was requested. It then instantiates the target prefab, fades
 * the background, and raises OnScreenChange. The transitioning flag makes requests that arrive
 * during the wait get dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Prefab("Managers/ScreenManager")]
public class ScreenManager : Singleton<ScreenManager>
{
    [Header("Background configuration")]
    [SerializeField]
    private Image secondaryBackgroundImage;

    [Header("Screen holder")]
    [SerializeField]
    private Transform screenHolder;

    [Header("Decoration holder")]
    [SerializeField]
    private Transform decorationHolder;

    [Header("Prefab definition")]
    [SerializeField]
    private List<BaseScreen> screens;

    [SerializeField]
    private List<BaseDecoration> decorations;
    
    [Header("Misc")]
    [SerializeField]
    private float screenChangeDelay = 0.5f;

    /// <summary>
    /// The live instance created by the last switch, not the prefab from the screens list.
    /// </summary>
    private BaseScreen currentScreen;
   
    /// <summary>
    /// -1 means no screen shown yet.
    /// </summary>
    private int currentScreenIndex = -1;
    /// <summary>
    /// Copied from currentScreenIndex at the start of each switch, so it is still -1 after the
    /// first switch. After screens 2 then 5 it holds 2, and calling ShowPreviousScreen twice
    /// alternates between the two screens.
    /// </summary>
    private int previousScreenIndex = -1;
    /// <summary>
    /// A one-shot flag: the next switch that reaches the delay step clears it and skips the wait.
    /// </summary>
    private bool instantChangeActive;
    private bool transitioning;


    private Camera interfaceCamera;
    private Canvas interfaceCanvas;

    /// <summary>
    /// The empty default delegate lets the coroutine raise the event without a null check.
    /// </summary>
    public event Action<BaseScreen> OnScreenChange = delegate { };

    #region Properties
    public BaseScreen CurrentScreen
    {
        get
        {
            return currentScreen;
        }
    }
    public int CurrentScreenIndex
    {
        get
        {
            return currentScreenIndex;
        }
    }
    #endregion

    #region Unity functions
    private void Awake()
    {
        interfaceCanvas = GetComponentInChildren<Canvas>();
        if (interfaceCanvas != null)
        {
            interfaceCamera = interfaceCanvas.worldCamera;

        }
        else
        {
            Debug.LogErrorFormat("A canvas is not attached to the screen manager as a child.");
        }
        // Applies the saved music setting, so GameManager's instance and saved data must be usable
        // when this manager wakes.
        GameManager.Instance.TurnMusic(GameManager.Instance.SavedData.musicOn);
    }
    #endregion

    #region Public functions
    public void ShowScreen(int screenIndex)
    {
        // The range check runs before the transitioning check, so a bad index throws even during a
        // transition.
        if (screenIndex < 0 || screenIndex >= screens.Count)
        {
            throw new ArgumentOutOfRangeException("screenIndex");
        }

        // Requests made mid-transition are discarded, not queued.
        if (transitioning) return;

        StartCoroutine(StartSwitchingToScreen(screenIndex));
    }

    /// <summary>
    /// Needs an exact type match, so a subclass of the given type does not match. The first match
    /// in list order wins, and no match does nothing.
    /// </summary>
    public void ShowScreen(Type type)
    {
        for (int i = 0; i < screens.Count; i++)
        {
            BaseScreen screen = screens[i];

            if (screen.GetType() == type)
            {
                ShowScreen(i);
                break;
            }
        }
    }

    public void ShowScreen<T> () where T :  BaseScreen
    {
        for (int i = 0; i < screens.Count; i++)
        {
            BaseScreen screen = screens[i];
            if (screen.GetType() == typeof(T))
            {
                ShowScreen(i);
                break;
            }
        }
    }
    /// <summary>
    /// Searches the instances under the holder, not the prefabs. The parameterless
    /// GetComponentsInChildren call skips inactive objects.
    /// </summary>
    public T GetScreenOfType<T>() where T : BaseScreen
    {
        foreach (var screen in screenHolder.GetComponentsInChildren<BaseScreen>())
        {
            if (screen.GetType() == typeof(T))
            {
                return (T)screen;
            }
        }

        return null;
    }
    /// <summary>
    /// Only decorations visible on the current screen index qualify, so one that exists but belongs
    /// to another screen returns null.
    /// </summary>
    public T GetDecorationOfType<T>() where T : BaseDecoration
    {
        foreach (var decoration in decorationHolder.GetComponentsInChildren<BaseDecoration>())
        {
            bool visible = decoration.VisibleInScreen(currentScreenIndex);
            if (visible)
            {
                if (decoration.GetType() == typeof(T))
                {
                    return (T)decoration;
                }
            }
            
        }

        return null;
    }
    public void ShowScreenInstantly<T>() where T : BaseScreen
    {
        // The flag is set before the lookup, so it stays set if no screen matches or a transition
        // is in progress.
        instantChangeActive = true;
        ShowScreen<T>();
        
    }

    public void ShowScreenInstantly(Type type)
    {
        instantChangeActive = true;
        ShowScreen(type);
        
    }

    /// <summary>
    /// Does nothing while no previous screen has been shown.
    /// </summary>
    public void ShowPreviousScreen()
    {
        if (transitioning || previousScreenIndex < 0) return;
        
        StartCoroutine(StartSwitchingToScreen(previousScreenIndex));
    }
    #endregion

    #region Background fades
    /// <summary>
    /// Alpha rises by deltaTime / totalTime each frame. With totalTime 1 at 60 fps that is about
    /// 0.0167 per frame, roughly 60 frames in all.
    /// </summary>
    private IEnumerator StartBackgroundFadeIn(Sprite background, float totalTime)
    {
        secondaryBackgroundImage.sprite = background;
        float time = 0;
        var inverseTotalTime = 1 / totalTime;

        while (time < 1f)
        {
            secondaryBackgroundImage.color = new Color(1, 1, 1, time);

            time += Time.deltaTime * inverseTotalTime;

            yield return null;
        }
        // The loop can stop short of 1, so the final alpha is set exactly.
        secondaryBackgroundImage.color = new Color(1, 1, 1, 1);
    }

    private IEnumerator StartBackgroundFadeOut(float totalTime)
    {
        float time = 0;
        var inverseTotalTime = 1 / totalTime;

        while (time < 1f)
        {
            secondaryBackgroundImage.color = new Color(1, 1, 1, 1f - time);

            time += Time.deltaTime * inverseTotalTime;

            yield return null;
        }

        // Clearing the sprite is how the switching code later recognises that no background is
        // shown.
        secondaryBackgroundImage.sprite = null;
        secondaryBackgroundImage.color = new Color(1, 1, 1, 0);
    }

    private IEnumerator StartCrossfadingBackgrounds(Sprite background, float totalTime)
    {
        // The two fades run one after the other, so a crossfade takes twice totalTime.
        yield return StartBackgroundFadeOut(totalTime);
        yield return StartBackgroundFadeIn(background, totalTime);
    }
    #endregion
    #region Coroutines
    private IEnumerator StartSwitchingToScreen(int targetScreenIndex)
    {

        // Decorations that don't belong to the target screen are hidden before the screen changes.
        foreach (var decoration in decorationHolder.GetComponentsInChildren<BaseDecoration>())
        {
            bool visible = decoration.VisibleInScreen(targetScreenIndex);
            if (!visible)
            {
                decoration.Hide();
            }
            
        }
        // Each visible decoration prefab is instantiated only if no decoration of the same exact
        // type exists yet, so at most one per type is spawned.
        foreach (var decoration in decorations)
        {
            bool visible = decoration.VisibleInScreen(targetScreenIndex);
            if (visible)
            {
                if (!ExistsDecorationOfType(decoration.GetType()))
                {
                    BaseDecoration newDecoration = Instantiate(decoration);
                    newDecoration.transform.SetParent(decorationHolder.transform, false);
                }
            }

        }

        previousScreenIndex = currentScreenIndex;
        // Set before the first yield, so ShowScreen calls made during the delay see it.
        transitioning = true;

        foreach (var screen in screenHolder.GetComponentsInChildren<BaseScreen>())
        {
            screen.Hide();
        }

        if (instantChangeActive == true)
        {
            instantChangeActive = false;
        }
        else
        {
            // A flag-driven skip avoids a separate instant variant of the coroutine.
            yield return new WaitForSeconds(screenChangeDelay);
        }

        // A fresh instance is created on every switch, including a return to the previous screen.
        var targetScreen = Instantiate(screens[targetScreenIndex]);
        targetScreen.transform.SetParent(screenHolder.transform, false);

        currentScreenIndex = targetScreenIndex;
        currentScreen = targetScreen;

        if (targetScreen.showBanner && !GameManager.Instance.SavedData.noAds)
        {
            AdsManager.Instance.ShowBanner();
        }

        // background image
        if (secondaryBackgroundImage.sprite == null && currentScreen.Background != null)
        {
            // There are four cases, based on whether a background sprite is currently shown and
            // whether the new screen has one. If neither exists, nothing happens. Fades are
            // started, not awaited, so the switch finishes while they run.
            StartCoroutine(StartBackgroundFadeIn(currentScreen.Background, 1));

        }
        else if (secondaryBackgroundImage.sprite != null && currentScreen.Background == null)
        {
            StartCoroutine(StartBackgroundFadeOut(1));
        }
        else if (secondaryBackgroundImage.sprite != null && currentScreen.Background != null)
        {
            StartCoroutine(StartCrossfadingBackgrounds(currentScreen.Background, 1));
        }
        // Raised after currentScreen and currentScreenIndex are updated, so listeners see the new
        // screen.
        OnScreenChange(currentScreen);
        transitioning = false;
    }
    #endregion
    #region Misc
    /// <summary>
    /// Uses an exact type comparison and, like the other lookups, ignores inactive children.
    /// </summary>
    private bool ExistsDecorationOfType(Type type)
    {
        foreach (var decoration in decorationHolder.GetComponentsInChildren<BaseDecoration>())
        {
            if (decoration.GetType() == type)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
