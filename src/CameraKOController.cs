/*
 * Takes over the camera during a knockout, parenting it to the knocked-out fighter and easing it
 * toward a set local position and rotation. Control goes back to CameraController only once the
 * player is no longer KO.
 */
using UnityEngine;

public class CameraKOController : MonoBehaviour {
    [SerializeField]
    private Vector3 position;
    [SerializeField]
    private Vector3 rotationEuler;

    [SerializeField]
    private CameraController cameraController;

    private Character characterKO;

    private void OnEnable()
    {
        // If the player isn't KO, the enemy is taken as the one down.
        characterKO = cameraController.Player.IsKO? cameraController.Player : cameraController.Enemy;
        transform.SetParent(characterKO.transform);
        Character.OnKOend += EndKo;
    }

    private void OnDisable()
    {
        Character.OnKOend -= EndKo;
    }

    // Update is called once per frame
    void LateUpdate () 
	{
        transform.localPosition = Vector3.Lerp(transform.localPosition, position, Time.deltaTime * cameraController.Smoothness);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(rotationEuler), Time.deltaTime * cameraController.Smoothness);
    }

    /// <summary>
    /// Raised when any fighter's KO ends, but control returns only when the player is up.
    /// </summary>
    private void EndKo(Character character)
    {
        if(!CharacterInstantiator.me.Player.IsKO)
        {
            GetComponent<CameraController>().enabled = true;
            enabled = false;
            Debug.Log("true");
        }
    }
}
