/*
 * Contract for unlocking achievements, reporting step progress toward them and showing the
 * achievement list.
 */
namespace IberianSystem
{
	public interface IAchievements
	{
		void UnlockAchievement(string achievementId);

		void UpdateAchievementProgress(string achievementId, int steps, int totalSteps);

		void ShowAchievements();
	}
}
