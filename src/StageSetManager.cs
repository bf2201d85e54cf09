using System;
using System.Collections.Generic;

/// <summary>
/// Loads the <see cref="StageInfo"/> of a set of stages from their content bundles, under
/// contentBaseUri + <see cref="BundleFolder"/>. Base of <see cref="StageManager"/> and
/// <see cref="TrainingStageManager"/>, which stay apart so that GameManager.Get finds each alone.
/// </summary>
public abstract class StageSetManager : ContentManager
{
	public event Action<int> OnStageLoadSuccess = (int a) => { };
	public event Action<string> OnStageLoadFail = (string a) => { };

	public StageSet stageSet = new StageSet();

	/// <summary>
	/// Folder of this set's bundles under the content base URI, ending in "/".
	/// </summary>
	protected abstract string BundleFolder { get; }

	public List<int> StageIdentifiers
	{
		get
		{
			List<int> identifiers = new List<int>();
			foreach(GameStage stage in stageSet.Stages)
				identifiers.Add(stage.identifier);
			return identifiers;
		}
	}

	public List<string> GetAllURIs()
	{
		List<string> uris = new List<string>();
		foreach(GameStage stage in stageSet.Stages)
			uris.Add(BundleUri(BundleFolder + stage.bundleName));
		return uris;
	}

	/// <summary>
	/// Loads the stage's info into stageSet.Stages[identifier], then raises OnStageLoadSuccess or
	/// OnStageLoadFail.
	/// </summary>
	public void LoadStageDefinition(int identifier)
	{
		GameStage stage = stageSet.Stages[identifier];
		Request<StageInfo>(identifier, BundleFolder + stage.bundleName, stage.assetName);
	}

	protected override void Loaded(int identifier, UnityEngine.Object asset)
	{
		stageSet.Stages[identifier].StageInfo = (StageInfo)asset;
		OnStageLoadSuccess(identifier);
	}

	protected override void Failed(string message)
	{
		OnStageLoadFail(message);
	}
}
