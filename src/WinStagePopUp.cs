/*
 * Removes the ad banner when the stage win popup starts.
 */
using UnityEngine;

public class WinStagePopUp : Popup
{
    void Start()
    {
        AdsManager.Instance.DestroyBanner();
    }
}
