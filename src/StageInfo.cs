using UnityEngine;

/// <summary>
/// Data asset of a stage, loaded from its content bundle: the prefab a fight or training builds, its
/// skybox, and the name and preview the stage pickers show.
/// </summary>
[CreateAssetMenu(fileName = "New stage info", menuName = "Stage info")]
public class StageInfo : ScriptableObject
{
	public GameObject prefab;
	public Material skybox;

	[SerializeField] private string stageName;
	[SerializeField] private Sprite preview;

	public string StageName { get { return stageName; } }
	public Sprite Preview { get { return preview; } }
}
