/*
 * Serializable record of one fight: championship and stage levels, both fighters' identifiers and
 * the winner.
 */
using System;

[Serializable]
public struct Fight
{
	public int championshipLeveL;

	public int stageLeveL;

	public int characterIdentifier1;

	public int characterIdentifier2;

	public int winner;
}
