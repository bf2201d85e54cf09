/*
 * Outcome of a request: success, failure, or an empty result.
 */
namespace IberianSystem
{
	public enum RequestResult
	{
		Success,
		Fail,
		Empty
	}
}
