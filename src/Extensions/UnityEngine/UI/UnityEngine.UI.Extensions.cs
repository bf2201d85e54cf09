/*
 * Adds CanvasGroup helpers that switch interactable and raycast blocking together, and pairs that
 * with full or zero alpha to show or hide a group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extensions.UnityEngine.UI
{
    public static class CanvasGroupExtensions
    {
        public static void DisableAllInteraction(this CanvasGroup canvasGroup)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        public static void EnableAllInteraction(this CanvasGroup canvasGroup)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Hiding leaves the group's GameObject active; only its alpha and input change.
        /// </summary>
        public static void HideAndDeactivate(this CanvasGroup canvasGroup)
        {
            canvasGroup.alpha = 0;
            canvasGroup.DisableAllInteraction();
        }

        public static void ShowAndActivate(this CanvasGroup canvasGroup)
        {
            canvasGroup.alpha = 1;
            canvasGroup.EnableAllInteraction();
        }
    }
}
