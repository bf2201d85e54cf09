/*
 * Contract for loading and saving game data; Load takes the expected data type, and results arrive
 * through success, failure or empty-load events rather than as return values.
 */
using System;

namespace IberianSystem
{
	public interface IPersistentGame
	{
		event Action<object> OnGameLoadSuccess;

		event Action<string> OnGameLoadFail;

		event Action OnEmptyGameLoad;

		event Action OnGameSaveSuccess;

		event Action<string> OnGameSaveFail;

		void Load(Type gameType);

		void Save<T>(T data);

		void ShowSavedGames();
	}
}
