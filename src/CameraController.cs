/*
 * Keeps the fight camera placed relative to the player and aimed at the enemy, using one of three
 * offset presets chosen by positionNumber. Each LateUpdate eases the position toward the
 * player-relative offset and eases the look-at offset around the enemy, at a rate set by
 * smoothness. When a knockout starts it turns on CameraKOController and disables itself.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private Vector3[] cameraOffset = new Vector3[3];
    [SerializeField]
    private Vector3[] targetOffset = new Vector3[3];

    /// <summary>
    /// Indexes both offset arrays, so only 0, 1 or 2 are valid.
    /// </summary>
    [SerializeField]
    [Range(0f, 2f)]
    public int positionNumber;
    [SerializeField]
    private float smoothness;

    private Character player;
    private Character enemy;

    private Vector3 targetPosition;
    private Vector3 otherTargetPosition;

    public Vector3[] CameraOffset
    {
        get
        {
            return cameraOffset;
        }
        set
        {
            cameraOffset = value;
        }
    }

    public float Smoothness
    {
        get
        {
            return smoothness;
        }
        set
        {
            smoothness = value;
        }
    }

    public Vector3[] TargetOffset
    {
        get
        {
            return targetOffset;
        }
        set
        {
            targetOffset = value;
        }
    }

    public Character Player
    {
        get
        {
            return player;
        }

        internal set
        {
            player = value;
        }
    }

    public Character Enemy
    {
        get
        {
            return enemy;
        }

        internal set
        {
            enemy = value;
        }
    }

    private void OnEnable()
    {
        Character.OnKOstart += StartKO;
    }

    private void OnDisable()
    {
        Character.OnKOstart -= StartKO;
    }

    private void LateUpdate()
    {
        // When the fighters are more than 2.5 units apart, preset 1 aims lower at the enemy.
        if (player != null && enemy != null && Vector3.Distance(player.transform.position, enemy.transform.position) > 2.5f)
        {
            targetOffset[1].y = 0.63f;
        }
        else
        {
            targetOffset[1].y = 1.2f;
        }
        //Move to target
        if (player != null && enemy != null)
        {
            // The offset uses the player's local axes, x along its right, y up and z forward, so
            // the camera turns with the player.
            targetPosition = player.transform.position + player.transform.right * cameraOffset[positionNumber].x + player.transform.up * cameraOffset[positionNumber].y + player.transform.forward * cameraOffset[positionNumber].z;
            // Each frame moves a share of the remaining gap equal to deltaTime times smoothness; a
            // smoothness of 5 at 60 fps covers about 8 percent.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * smoothness);
            otherTargetPosition = Vector3.Lerp(otherTargetPosition, targetOffset[positionNumber], Time.deltaTime * smoothness);
            transform.LookAt(enemy.transform.position + otherTargetPosition);
        }
    }

    /// <summary>
    /// CameraKOController reads Player and Enemy from this component in its OnEnable, so both must
    /// be set when a knockout starts.
    /// </summary>
    public void StartKO(Character character)
    {
        GetComponent<CameraKOController>().enabled = true;
        enabled = false;
    }
}
