using System.Collections;
using UnityEngine;

public class RandomAnimationStart : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(StartAnimation());
    }

    /// <summary>
    /// The random 0.01–1 s delay keeps copies from animating in lockstep. It needs an Animation
    /// component on this object.
    /// </summary>
    public IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(Random.Range(.01f, 1f));
        GetComponent<Animation>().Play();
    }
}
