/*
 * Shows one child CanvasGroup at a time, either at once or by crossfading alpha over a set time,
 * and raises OnCanvasGroupSwitched with the new index when a switch completes. While a crossfade
 * runs, every switch request is ignored. The crossfading flag and crossfadeTarget let OnDisable
 * finish an interrupted fade.
 */
using Extensions.UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasGroupSwitcher : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler, so it can be invoked when nothing has subscribed.
    /// </summary>
    public event Action<int> OnCanvasGroupSwitched = index => { };

    private List<CanvasGroup> childrenCanvasGroups; 
    private int activeIndex;
    private bool crossfading;
    private int crossfadeTarget;

    public int ActiveIndex { get { return activeIndex; } }

    /// <summary>
    /// Makes the group at activeIndex (0 unless set earlier; indexes count only the children with a
    /// CanvasGroup) visible and interactive, and hides and blocks every other one.
    /// </summary>
    private void Awake()
    {
        childrenCanvasGroups = new List<CanvasGroup>();
        for (int i = 0; i < transform.childCount; i++)
        {
            CanvasGroup childCanvasGroup = transform.GetChild(i).GetComponent<CanvasGroup>();
            if (childCanvasGroup != null)
            {
                childrenCanvasGroups.Add(childCanvasGroup);
                if (childrenCanvasGroups.Count - 1 == activeIndex)
                {
                    childCanvasGroup.alpha = 1f;
                    childCanvasGroup.EnableAllInteraction();
                }
                else
                {
                    childCanvasGroup.alpha = 0f;
                    childCanvasGroup.DisableAllInteraction();
                }
            }
        }

        // With activeIndex still 0 this returns at once and raises no event.
        SwitchToCanvasGroup(0);
    }

    public void SwitchToCanvasGroup(int targetIndex)
    {
        // Requests made during a crossfade, or for the group already shown, are dropped rather
        // than queued.
        if (crossfading || targetIndex == activeIndex)
            return;

        // Indexes count the children that have a CanvasGroup.
        for (int i = 0; i < childrenCanvasGroups.Count; i++)
        {
            childrenCanvasGroups[i].alpha = (targetIndex == i) ? 1f : 0f;
            childrenCanvasGroups[i].interactable = targetIndex == i;
            childrenCanvasGroups[i].blocksRaycasts = targetIndex == i;
        }

        activeIndex = targetIndex;
        OnCanvasGroupSwitched(targetIndex);
    }

    public void SwitchToCanvasGroup(int targetIndex, float crossfadeTime)
    {
        if (crossfading || targetIndex == activeIndex)
            return;

        // A time of zero or less switches instantly.
        if (crossfadeTime > 0f)
        {
            // Cancels any other coroutine on this component before the fade starts.
            StopAllCoroutines();
            StartCoroutine(CrossfadeCanvasGroup(targetIndex, crossfadeTime));
        }
        else
        {
            SwitchToCanvasGroup(targetIndex);
        }
    }

    /// <summary>
    /// A crossfade stopped by disabling the object ends at once on its target, so later switches
    /// are not dropped.
    /// </summary>
    private void OnDisable()
    {
        if (crossfading)
        {
            crossfading = false;
            SwitchToCanvasGroup(crossfadeTarget);
        }
    }

    private IEnumerator CrossfadeCanvasGroup(int targetIndex, float crossfadeTime)
    {
        crossfading = true;
        crossfadeTarget = targetIndex;

        // Neither group takes input during the fade; only the target is enabled at the end, and
        // the old group stays disabled.
        childrenCanvasGroups[activeIndex].DisableAllInteraction();
        childrenCanvasGroups[targetIndex].DisableAllInteraction();

        float time = 0f;
        // time runs from 0 to 1. With crossfadeTime 0.5, each frame adds twice its deltaTime, so a
        // 0.02 s frame moves it by 0.04.
        float inverseTotalTime = 1f / crossfadeTime;
        while (time < 1f)
        {
            childrenCanvasGroups[activeIndex].alpha = 1f - time;
            childrenCanvasGroups[targetIndex].alpha = time;
            time += Time.deltaTime * inverseTotalTime;
            yield return null;
        }

        // Snaps to the exact end values, because the last frame drawn inside the loop used a time
        // below 1.
        childrenCanvasGroups[activeIndex].alpha = 0f;
        childrenCanvasGroups[targetIndex].alpha = 1f;
        childrenCanvasGroups[targetIndex].EnableAllInteraction();

        activeIndex = targetIndex;
        OnCanvasGroupSwitched(targetIndex);

        crossfading = false;
    }
}
