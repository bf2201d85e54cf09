/*
 * Animates a three-dot loading label by cycling TextMeshPro rich-text frames in an endless
 * coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LoadingAnim : MonoBehaviour
{
    private TextMeshProUGUI myText;

    /// <summary>
    /// Frames 0 to 2 each enlarge one dot to 150%, moving left to right; frame 3 shows all three
    /// dots at 100%.
    /// </summary>
    private string[] texts = new string[] { " <size=150%>.</size> <size=100%>.</size> <size=100%>.</size>", " <size=100%>.</size> <size=150%>.</size> <size=100%>.</size>", " <size=100%>.</size> <size=100%>.</size> <size=150%>.</size>", " <size=100%>.</size> <size=100%>.</size> <size=100%>.</size>" };

    void Start()
    {
        myText = GetComponent<TextMeshProUGUI>();
        StartCoroutine(PointsSystem());
    }

    public IEnumerator PointsSystem()
    {
        while (true)
        {
            myText.alignment = TextAlignmentOptions.Bottom;
            // One cycle is frames 0 to 2 at 0.2 s each with bottom alignment, then frame 3 centred
            // for 0.4 s, so 1.0 s in all.
            for (int i = 0; i < 3; i++)
            {
                myText.text = texts[i];
                yield return new WaitForSeconds(0.2f);
            }
            myText.alignment = TextAlignmentOptions.Center;
            myText.text = texts[3];
            yield return new WaitForSeconds(0.4f);
        }
    }
}
