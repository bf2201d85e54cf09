using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the GameManager children that load their content from bundles under contentBaseUri
/// (<see cref="BoxerManager"/> and <see cref="StageSetManager"/>): each load goes through
/// <see cref="DynamicAssetManager"/> and comes back with the identifier it was asked for.
/// </summary>
public abstract class ContentManager : MonoBehaviour
{
	/// <summary>
	/// Base URI of the content server, ending in "/".
	/// </summary>
	[SerializeField] private string contentBaseUri;

	/// <summary>
	/// Identifier of each pending load, by its <see cref="DynamicAssetManager"/> request id.
	/// </summary>
	private Dictionary<int, int> requests = new Dictionary<int, int>();

	/// <summary>
	/// The URI of a bundle, from its path under the content base URI.
	/// </summary>
	protected string BundleUri(string path)
	{
		return contentBaseUri + path;
	}

	/// <summary>
	/// Loads the asset from the bundle, then calls <see cref="Loaded"/> or <see cref="Failed"/>.
	/// </summary>
	protected void Request<T>(int identifier, string bundlePath, string assetName) where T : Object
	{
		DynamicAssetManager assetManager = GameManager.Get<DynamicAssetManager>();
		// Unsubscribing first keeps one handler per event however many requests are made.
		assetManager.OnAssetLoadSuccess -= OnAssetLoadSuccess;
		assetManager.OnAssetLoadError -= OnAssetLoadError;
		assetManager.OnAssetLoadSuccess += OnAssetLoadSuccess;
		assetManager.OnAssetLoadError += OnAssetLoadError;

		ResourcePath path = new ResourcePath(ResourceLocation.AssetBundle, BundleUri(bundlePath), assetName);
		// The request id is known only once LoadAssetAsync returns; the load reports after a yield
		// (the bundle read, or the download before it), so the id is stored by then.
		requests[assetManager.LoadAssetAsync<T>(path)] = identifier;
	}

	protected abstract void Loaded(int identifier, Object asset);

	protected abstract void Failed(string message);

	private void OnAssetLoadSuccess(int requestId, Object asset)
	{
		int identifier;
		if(requests.TryGetValue(requestId, out identifier))
		{
			requests.Remove(requestId);
			Loaded(identifier, asset);
		}
	}

	private void OnAssetLoadError(int requestId, string message)
	{
		if(requests.Remove(requestId))
			Failed(message);
	}
}
