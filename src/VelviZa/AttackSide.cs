/*
 * Serializable choice of the side an attack comes from: right or left.
 */
using System;

namespace VelviZa
{
	[Serializable]
	public enum AttackSide
	{
		Right,
		Left
	}
}
