using System;
using System.Collections.Generic;

/// <summary>
/// Child of the GameManager prefab that loads the boxers' <see cref="CharacterInfo"/> from their
/// content bundles, under contentBaseUri + "boxers/".
/// </summary>
public class BoxerManager : ContentManager
{
	private const string bundleFolder = "boxers/";

	public event Action<int> OnBoxerDownloadSuccess = (int a) => { };
	public event Action<string> OnBoxerDownloadError = (string a) => { };

	public BoxerSet boxerSet = new BoxerSet();

	public List<string> GetAllURIs()
	{
		List<string> uris = new List<string>();
		foreach(GameBoxer boxer in boxerSet.Boxers)
			uris.Add(BundleUri(bundleFolder + boxer.bundleName));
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
		GameBoxer boxer = boxerSet.Boxers[identifier];
		Request<CharacterInfo>(identifier, bundleFolder + boxer.bundleName, boxer.assetName);
	}

	protected override void Loaded(int identifier, UnityEngine.Object asset)
	{
		boxerSet.Boxers[identifier].CharacterInfo = (CharacterInfo)asset;
		OnBoxerDownloadSuccess(identifier);
	}

	protected override void Failed(string message)
	{
		OnBoxerDownloadError(message);
	}
}
