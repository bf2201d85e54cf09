/*
 * Sets the sit-ups manager's handler flag while a collider is in this trigger, and clears it when
 * a collider leaves.
 */
using UnityEngine;

public class HandleDetection : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
	{
        SitupsSceneManager.me.isHandlerIn = true;
	}

	void OnTriggerExit(Collider col)
	{
        SitupsSceneManager.me.isHandlerIn = false;
    }
}
