/*
 * Contract for signing a user in and out, exposing the user ID and raising events on login
 * success, on failure with a message, and on connection changes.
 */
using System;

namespace IberianSystem
{
	public interface IIdentityLogin
	{
		event Action OnLogInSuccess;

		event Action<string> OnLogInFail;

		event Action<LoginStatus> OnConnectionChange;

		string UserId { get; }

		bool IsLoggedIn();

		void LogIn();

		void LogOut();
	}
}
