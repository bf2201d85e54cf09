/*
 * Picks Manhattan or Chessboard as the neighborhood rule for 2D grid cells.
 */
namespace Extensions.UnityEngine
{
	public enum Grid2DNeighborhood
	{
		Manhattan,
		Chessboard
	}
}
