/*
 * Each frame, routes a full-screen tap start by active scene name: TrainingScene goes to
 * RunningSceneManager.me, while FightScene and Tutorial go to the PlayerKO component on this
 * GameObject. A tap end is only logged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script encargado de contar el tap-tap
/// </summary>
public class TapDetection : MonoBehaviour
{
    void Update()
    {
        if (PriledexInput.FullScreenTapOn)
        {
            if (SceneManager.GetActiveScene().name == "TrainingScene")
            {
                RunningSceneManager.me.AddTap();
            }

            // Needs a PlayerKO component on the same GameObject in these scenes.
            if (SceneManager.GetActiveScene().name == "FightScene" || SceneManager.GetActiveScene().name == "Tutorial")
            {
                GetComponent<PlayerKO>().AddTap();
            }
        }

        if (PriledexInput.FullScreenTapOff)
        {
            Debug.Log("off");
        }
    }
}
