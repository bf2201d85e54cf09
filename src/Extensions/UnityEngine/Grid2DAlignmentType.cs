/*
 * Four ways cells can line up on a 2D grid, each with a readable Description attribute.
 */
using System.ComponentModel;

namespace Extensions.UnityEngine
{
	public enum Grid2DAlignmentType
	{
		[Description("Horizontal")]
		Horizontal,
		[Description("Vertical")]
		Vertical,
		[Description("Diagonal direct")]
		DiagonalDirect,
		[Description("Diagonal inverse")]
		DiagonalInverse
	}
}
