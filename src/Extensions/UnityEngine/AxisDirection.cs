/*
 * Picks the positive or negative sense along an axis.
 */
namespace Extensions.UnityEngine
{
	public enum AxisDirection
	{
		Positive,
		Negative
	}
}
