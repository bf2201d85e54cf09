using UnityEngine;

/// <summary>
/// Copies its serialized thresholds into the static PriledexInput fields when loaded and when
/// edited in the Inspector; the last asset to do so wins.
/// </summary>
public class PriledexInputSettings : ScriptableObject
{
    [SerializeField]
    float swipeMinimumTime;
    [SerializeField]
    float swipeMinimumDistance;
    
    private void OnValidate()
    {
        PriledexInput.swipeMinimumTime = swipeMinimumTime;
        PriledexInput.swipeMinimumDistance = swipeMinimumDistance;
    }

    private void Awake()
    {
        PriledexInput.swipeMinimumTime = swipeMinimumTime;
        PriledexInput.swipeMinimumDistance = swipeMinimumDistance;
        Debug.Log("SWIPED");
    }
}
