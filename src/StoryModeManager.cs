/*
 * Holds the selected story chapter and the current combat index.
 */
using UnityEngine;

public class StoryModeManager : MonoBehaviour {

    public StoryChapter selectedChapter;
    public int currentCombatIndex;
}
