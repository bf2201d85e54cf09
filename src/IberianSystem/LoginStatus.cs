/*
 * Whether the identity service is connected or disconnected.
 */
namespace IberianSystem
{
	public enum LoginStatus
	{
		Connected,
		Disconnected
	}
}
