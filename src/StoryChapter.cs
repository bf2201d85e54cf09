/*
 * Editor-made asset pairing a chapter identifier with a stage identifier; code can only read both.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="New story chapter", menuName ="Story chapter")]
public class StoryChapter : ScriptableObject {

    [SerializeField] private int identifier;
    [SerializeField] private int stageIdentifier;
    public int Identifier
    {
        get{ return identifier; }
    }
    public int StageIdentifier
    {
        get{ return stageIdentifier; }
    }
}
