/*
 * When sound is on, plays the footstep sound by creating its object and destroying it after 0.3
 * seconds.
 */
using UnityEngine;

public class FootPrints : MonoBehaviour
{
    [SerializeField] private GameObject footPrintSound;

	public void FootPrint()
    {
        if (GameManager.Instance.SavedData.soundOn)
        {
            GameObject clone = Instantiate(footPrintSound);
            Destroy(clone, .3f);
        }
           
    }
}
