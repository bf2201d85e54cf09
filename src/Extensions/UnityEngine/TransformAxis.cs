/*
 * Names one of the three spatial axes, X, Y or Z, of a transform.
 */
namespace Extensions.UnityEngine
{
	public enum TransformAxis
	{
		X,
		Y,
		Z
	}
}
