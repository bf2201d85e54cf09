using UnityEngine;

/// <summary>
/// Simple component that oscillates a 3D transform's scale using sine waves.
/// </summary>
public class AutoSineScale_Rect : MonoBehaviour
{
    public GameObject won;
    public GameObject locked;

    /// <summary> Base value of each axis. </summary>
    [SerializeField]
    private Vector3 offset;

    /// <summary> Amplitude of each axis. </summary>
    [SerializeField]
    private Vector3 amplitude;

    /// <summary> Frequency of each axis. </summary>
    [SerializeField]
    private Vector3 frequency;

    /// <summary> Phase of each axis, in radians. </summary>
    [SerializeField]
    private Vector3 phase;

    #region Properties

    /// <summary>
    /// Gets or sets amplitude of each axis.
    /// </summary>
    public Vector3 Amplitude { get { return amplitude; } set { amplitude = value; } }

    /// <summary>
    /// Gets or sets base value of each axis.
    /// </summary>
    public Vector3 Offset { get { return offset; } set { offset = value; } }

    #endregion

    /// <summary>
    /// Frequency is in radians per second, so offset 1, amplitude 0.1 and frequency 6.28 swing the
    /// scale between 0.9 and 1.1 about once a second. Running in LateUpdate overrides any animated
    /// scale. A zero offset with zero amplitude collapses the object to scale zero.
    /// </summary>
    private void LateUpdate()
    {
        float x = offset.x + amplitude.x * Mathf.Sin(Time.timeSinceLevelLoad * frequency.x + phase.x);
        float y = offset.y + amplitude.y * Mathf.Sin(Time.timeSinceLevelLoad * frequency.y + phase.y);
        float z = offset.z + amplitude.z * Mathf.Sin(Time.timeSinceLevelLoad * frequency.z + phase.z);
        transform.localScale = new Vector3(x, y, z);
    }
}
