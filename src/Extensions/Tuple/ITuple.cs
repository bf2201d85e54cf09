/*
 * Contract that lets tuple-like types expose their Size as an integer.
 */
namespace Extensions.Tuple
{
	public interface ITuple
	{
		int Size { get; }
	}
}
