using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One downloadable boxer: its identifier, the bundle file that holds it and the name of its
/// <see cref="global::CharacterInfo"/> asset inside that bundle.
/// </summary>
[Serializable]
public class GameBoxer
{
	public int identifier;
	public string bundleName;
	public string assetName;

	/// <summary>
	/// Null until <see cref="BoxerManager.RequestCharacter"/> has loaded it.
	/// </summary>
	public CharacterInfo CharacterInfo { get; set; }
}

/// <summary>
/// Every boxer of the game, indexed by identifier (0 is the career boxer).
/// </summary>
[Serializable]
public class BoxerSet
{
	[SerializeField] private List<GameBoxer> boxers = new List<GameBoxer>();

	public List<GameBoxer> Boxers { get { return boxers; } }
}
