/*
 * Serializable kinds of punch: jab, hook or uppercut.
 */
using System;

namespace VelviZa
{
	[Serializable]
	public enum AttackType
	{
		Jab,
		Hook,
		Uppercut
	}
}
