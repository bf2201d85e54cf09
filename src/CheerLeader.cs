/*
 * Holds the text element that shows a round number.
 */
using TMPro;
using UnityEngine;

public class CheerLeader : MonoBehaviour
{
    public TextMeshProUGUI roundNumber;
}
