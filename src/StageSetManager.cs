using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the <see cref="StageInfo"/> of a set of stages from their content bundles, under
/// contentBaseUri + <see cref="BundleFolder"/>. Base of <see cref="StageManager"/> and
/// <see cref="TrainingStageManager"/>, which stay apart so that GameManager.Get finds each alone.
/// </summary>
public abstract class StageSetManager : MonoBehaviour
{
	public event Action<int> OnStageLoadSuccess = (int a) => { };
	public event Action<string> OnStageLoadFail = (string a) => { };

	/// <summary>
	/// Base URI of the content server, ending in "/".
	/// </summary>
	[SerializeField] private string contentBaseUri;

	public StageSet stageSet = new StageSet();

	/// <summary>
	/// Stage identifier of each pending load, by its <see cref="DynamicAssetManager"/> request id.
	/// </summary>
	private Dictionary<int, int> requests = new Dictionary<int, int>();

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
			uris.Add(contentBaseUri + BundleFolder + stage.bundleName);
		return uris;
	}

	/// <summary>
	/// Loads the stage's info into stageSet.Stages[identifier], then raises OnStageLoadSuccess or
	/// OnStageLoadFail.
	/// </summary>
	public void LoadStageDefinition(int identifier)
	{
		DynamicAssetManager assetManager = GameManager.Get<DynamicAssetManager>();
		// Unsubscribing first keeps one handler per event however many requests are made.
		assetManager.OnAssetLoadSuccess -= OnAssetLoadSuccess;
		assetManager.OnAssetLoadError -= OnAssetLoadError;
		assetManager.OnAssetLoadSuccess += OnAssetLoadSuccess;
		assetManager.OnAssetLoadError += OnAssetLoadError;

		GameStage stage = stageSet.Stages[identifier];
		ResourcePath path = new ResourcePath(ResourceLocation.AssetBundle, contentBaseUri + BundleFolder + stage.bundleName, stage.assetName);
		// The load reports after a yield (the bundle read, or the download before it), so the
		// request id is stored by then.
		requests[assetManager.LoadAssetAsync<StageInfo>(path)] = identifier;
	}

	private void OnAssetLoadSuccess(int requestId, UnityEngine.Object asset)
	{
		int identifier;
		if(requests.TryGetValue(requestId, out identifier))
		{
			requests.Remove(requestId);
			stageSet.Stages[identifier].StageInfo = (StageInfo)asset;
			OnStageLoadSuccess(identifier);
		}
	}

	private void OnAssetLoadError(int requestId, string message)
	{
		if(requests.Remove(requestId))
			OnStageLoadFail(message);
	}
}
