/*
 * Eight compass directions on a 2D grid, listed row by row from north-west to south-east.
 */
namespace Extensions.UnityEngine
{
	public enum Grid2DDirection
	{
		NorthWest,
		North,
		NorthEast,
		West,
		East,
		SouthWest,
		South,
		SouthEast
	}
}
