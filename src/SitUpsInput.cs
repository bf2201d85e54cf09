using UnityEngine;

public class SitUpsInput : MonoBehaviour
{
    /// <summary>
    /// On a full-screen tap, the sit-ups manager stops its handler and checks the collider. The
    /// input object then disables itself, so it handles at most one tap until it is enabled again.
    /// </summary>
    void Update ()
    {
        if (PriledexInput.FullScreenTapOn)
        {
            SitupsSceneManager.me.stopHandler = true; 
            SitupsSceneManager.me.CheckHandlerCollider();
            gameObject.SetActive(false);

        }

        if (PriledexInput.FullScreenTapOff)
        {
        }

   
    }
}
