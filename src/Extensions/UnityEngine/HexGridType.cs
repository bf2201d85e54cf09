/*
 * Four hex grid layouts: flat-top or vertex-top cells, with odd or even lines offset.
 */
namespace Extensions.UnityEngine
{
	public enum HexGridType
	{
		FlatTopOddOffset,
		FlatTopEvenOffset,
		VertexTopOddOffset,
		VertexTopEvenOffset
	}
}
