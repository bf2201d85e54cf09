using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Child of the GameManager prefab that loads the boxers' <see cref="CharacterInfo"/> from their
/// content bundles, under contentBaseUri + "boxers/".
/// </summary>
public class BoxerManager : MonoBehaviour
{
	private const string bundleFolder = "boxers/";

	public event Action<int> OnBoxerDownloadSuccess = (int a) => { };
	public event Action<string> OnBoxerDownloadError = (string a) => { };

	/// <summary>
	/// Base URI of the content server, ending in "/".
	/// </summary>
	[SerializeField] private string contentBaseUri;

	public BoxerSet boxerSet = new BoxerSet();

	/// <summary>
	/// Boxer identifier of each pending load, by its <see cref="DynamicAssetManager"/> request id.
	/// </summary>
	private Dictionary<int, int> requests = new Dictionary<int, int>();

	public List<string> GetAllURIs()
	{
		List<string> uris = new List<string>();
		foreach(GameBoxer boxer in boxerSet.Boxers)
			uris.Add(contentBaseUri + bundleFolder + boxer.bundleName);
		return uris;
	}

	public List<int> GetAllIdentifiers()
	{
		List<int> identifiers = new List<int>();
		foreach(GameBoxer boxer in boxerSet.Boxers)
			identifiers.Add(boxer.identifier);
		return identifiers;
	}

	/// <summary>
	/// Loads the boxer's info into boxerSet.Boxers[identifier], then raises OnBoxerDownloadSuccess
	/// or OnBoxerDownloadError.
	/// </summary>
	public void RequestCharacter(int identifier)
	{
		DynamicAssetManager assetManager = GameManager.Get<DynamicAssetManager>();
		// Unsubscribing first keeps one handler per event however many requests are made.
		assetManager.OnAssetLoadSuccess -= OnAssetLoadSuccess;
		assetManager.OnAssetLoadError -= OnAssetLoadError;
		assetManager.OnAssetLoadSuccess += OnAssetLoadSuccess;
		assetManager.OnAssetLoadError += OnAssetLoadError;

		GameBoxer boxer = boxerSet.Boxers[identifier];
		ResourcePath path = new ResourcePath(ResourceLocation.AssetBundle, contentBaseUri + bundleFolder + boxer.bundleName, boxer.assetName);
		// The request id is known only once LoadAssetAsync returns; the load reports after a yield
		// (the bundle read, or the download before it), so the id is stored by then.
		requests[assetManager.LoadAssetAsync<CharacterInfo>(path)] = identifier;
	}

	private void OnAssetLoadSuccess(int requestId, UnityEngine.Object asset)
	{
		int identifier;
		if(requests.TryGetValue(requestId, out identifier))
		{
			requests.Remove(requestId);
			boxerSet.Boxers[identifier].CharacterInfo = (CharacterInfo)asset;
			OnBoxerDownloadSuccess(identifier);
		}
	}

	private void OnAssetLoadError(int requestId, string message)
	{
		if(requests.Remove(requestId))
			OnBoxerDownloadError(message);
	}
}
