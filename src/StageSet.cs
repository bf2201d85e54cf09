using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One downloadable stage: its identifier, the bundle file that holds it and the name of its
/// <see cref="global::StageInfo"/> asset inside that bundle.
/// </summary>
[Serializable]
public class GameStage
{
	public int identifier;
	public string bundleName;
	public string assetName;

	/// <summary>
	/// Null until the stage definition has been loaded.
	/// </summary>
	public StageInfo StageInfo { get; set; }

	public Sprite Preview { get { return StageInfo.Preview; } }
	public string Name { get { return StageInfo.StageName; } }
}

/// <summary>
/// The stages of a stage manager, indexed by identifier.
/// </summary>
[Serializable]
public class StageSet
{
	[SerializeField] private List<GameStage> stages = new List<GameStage>();

	public List<GameStage> Stages { get { return stages; } }
	public int Count { get { return stages.Count; } }
}
