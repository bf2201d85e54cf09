/*
 * Serializable save model shared across scenes, with defaults set in the constructor. Unlocked
 * characters, gloves and pants are int arrays: checks scan them linearly, and unlocks replace them
 * with an extended array. Day-based timers are stored as Unix milliseconds. The daily reward,
 * countdown and training penalty all compare against a one-day window of 86400000 ms, and each of
 * them overwrites timestampLast with the current time.
 */
using Extensions.System;
using System;

/// <summary>
/// Contains the game's data that is to be shared across different scenes.
/// </summary>
[Serializable]
public class SavedData
{
    public bool[] achievements;

    public bool rated;
    public string language;
    public bool noAds;
    public bool isTutorialDone;
    public string characterName;

    public bool musicOn;
    public bool soundOn;

    public bool rateMeUsed;

    public int money;
    public int medikits;

    public int currentEnergy;
    public int remainingSecondsForEnergyRefill;

    /// <summary>
    /// Overwritten with the current time by DailyRewardCountDown, CheckTimeForExpiriencePenalty and
    /// CheckTimeForDailyReward.
    /// </summary>
    public long timestampLast;
    public long timestampOfLastDailyReward;
    public long timestampOfLastExpiriencePenalty;
    
    public int[] unlockedCharacters;
    public int[] unlockedGloves;
    public int[] unlockedPants;

    //Player progress
    public int currentStoryModeChapter;
    public int currentCombatIndex;
    public int storyModeHealth;
    public Fight[] currentCharacterIndexQuarters;
    public Fight[] currentCharacterIndexSemis;
    public Fight[] currentCharacterIndexFinal;
    public int prestige;

    public Fight[] currentSurvivalFights;
    public int currentSurvivalRound;
    public int bestSurvivalRound;
    public int survivalModeHealth;

    public int availableStrengthTrainings;
    public int availableSpeedTraining;
    public int availableEnduranceTraining;

    public int boxingBagTotalHits;
    public int boxingBagBestScore;

    public int totalSitUps;
    public int bestSitUpsScore;

    public int runningTotalTaps;
    public float runningBestScore;

    public int strenghtExpirience;
    public int speedExpirience;
    public int enduranceExpirience;

    public SavedData()
    {
        language = "en";

        musicOn = true;
        soundOn = true;

        money = 0;
        medikits = 0;

        // A new save starts with 10 energy and 0 money and medikits.
        currentEnergy = 10;

        timestampLast = DateTime.UtcNow.ToUnixMillisecs();

        // Set far in the past, so the first CheckTimeForDailyReward finds more than a day elapsed
        // and reports a reward.
        timestampOfLastDailyReward = new DateTime(2000, 1, 1).ToUnixMillisecs();
        // Set to now, so the first training penalty can come only after a full day.
        timestampOfLastExpiriencePenalty = DateTime.UtcNow.ToUnixMillisecs();

        noAds = false;

        prestige = 0;

        availableStrengthTrainings = 3;
        availableSpeedTraining = 3;
        availableEnduranceTraining = 3;

        // Glove 0 and pant 0 start unlocked, and characters 0 and 1 start unlocked.
        unlockedGloves = new[] { 0 };
        unlockedPants = new[] { 0 };

        unlockedCharacters = new[] { 0, 1 };

        currentCharacterIndexQuarters = new Fight[0];
        currentCharacterIndexSemis = new Fight[0];
        currentCharacterIndexFinal = new Fight[0];

        currentSurvivalFights = new Fight[0];
        currentSurvivalRound = 0;
        bestSurvivalRound = 0;

        storyModeHealth = 100;
        survivalModeHealth = 100;
        // Ten achievement slots, all locked.
        achievements = new[] {false, false, false, false, false, false, false, false, false, false };
    }

    #region Utils

    /// <summary>
    /// Linear scan; an empty array gives false.
    /// </summary>
    internal bool IsCharacterUnlocked(int identifier)
    {
        for (int i = 0; i < unlockedCharacters.Length; ++i)
        {
            if (unlockedCharacters[i] == identifier)
            {
                return true;
            }
        }

        return false;
    }

    internal bool IsPantUnlocked(int identifier)
    {
        for (int i = 0; i < unlockedPants.Length; ++i)
        {
            if (unlockedPants[i] == identifier)
            {
                return true;
            }
        }

        return false;
    }
    internal bool IsGloveUnlocked(int identifier)
    {
        for (int i = 0; i < unlockedGloves.Length; ++i)
        {
            if (unlockedGloves[i] == identifier)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A duplicate returns false and leaves the array untouched; otherwise the array is reassigned
    /// to AppendAndReturn's result and true is returned.
    /// </summary>
    internal bool UnlockGlove(int identifier)
    {
        for (int i = 0; i < unlockedGloves.Length; ++i)
        {
            if (unlockedGloves[i] == identifier)
            {
                return false;
            }
        }

        unlockedGloves = unlockedGloves.AppendAndReturn(identifier);

        return true;
    }
    internal bool UnlockPant(int identifier)
    {
        for (int i = 0; i < unlockedPants.Length; ++i)
        {
            if (unlockedPants[i] == identifier)
            {
                return false;
            }
        }

        unlockedPants = unlockedPants.AppendAndReturn(identifier);

        return true;
    }
    internal bool UnlockCharacter(int identifier)
    {
        for (int i = 0; i < unlockedCharacters.Length; ++i)
        {
            if (unlockedCharacters[i] == identifier)
            {
                return false;
            }
        }

        unlockedCharacters = unlockedCharacters.AppendAndReturn(identifier);

        return true;
    }

    /// <summary>
    /// Returns null unless the id is unlocked. The id is then used directly as the index into the
    /// boxer list.
    /// </summary>
    internal CharacterInfo GetCharacterData(int identifier)
    {
        for (int i = 0; i < unlockedCharacters.Length; ++i)
        {
            if (unlockedCharacters[i] == identifier)
            {
                return GameManager.Get<BoxerManager>().boxerSet.Boxers[identifier].CharacterInfo;
            }
        }

        return null;
    }


    public TimeSpan DailyRewardCountDown()
    {
        timestampLast = DateTime.UtcNow.ToUnixMillisecs();

        // Remaining time is one day minus elapsed time; 20 h elapsed (72000000 ms) gives 14400000
        // ms, i.e. 4 h. It goes negative once more than a day has passed.
        return TimeSpan.FromMilliseconds(86400000 - (timestampLast - timestampOfLastDailyReward));
    }

    public void CheckTimeForExpiriencePenalty()
    {
        timestampLast = DateTime.UtcNow.ToUnixMillisecs();

        // 86400000 ms is one day, the same window DailyRewardCountDown uses. The elapsed time
        // must be strictly greater than it.
        if ((DateTime.UtcNow.ToUnixMillisecs() - timestampOfLastExpiriencePenalty) > 86400000)
        {
            // Applied once per call whatever the gap, so three days away still costs a single
            // penalty.
            DailyTrainingUpdate();
            // Stores the timestampLast taken at the start of the call, not a fresh reading.
            timestampOfLastExpiriencePenalty = timestampLast;
        }
    }

    public bool CheckTimeForDailyReward(bool rewarded)
    {
        timestampLast = DateTime.UtcNow.ToUnixMillisecs();

        bool dailyRewardAvailable = false;

        if ((DateTime.UtcNow.ToUnixMillisecs() - timestampOfLastDailyReward) > 86400000)
        {
            dailyRewardAvailable = true;

            // With rewarded false the method only reports availability; with true it also restarts
            // the one-day window.
            if(rewarded)
            timestampOfLastDailyReward = timestampLast;
        }

        return dailyRewardAvailable;
    }

    /// <summary>
    /// Raises each training count below 3 back to 3 and leaves higher counts alone. Each experience
    /// value drops by 10 and is passed through ClampToPositive.
    /// </summary>
    private void DailyTrainingUpdate()
    {
        if(availableStrengthTrainings < 3)
        {
            availableStrengthTrainings = 3;
        }
        if (availableSpeedTraining < 3)
        {
            availableSpeedTraining = 3;
        }
        if (availableEnduranceTraining < 3)
        {
            availableEnduranceTraining = 3;
        }

        strenghtExpirience = (strenghtExpirience - 10).ClampToPositive();
        speedExpirience = (speedExpirience - 10).ClampToPositive();
        enduranceExpirience = (enduranceExpirience - 10).ClampToPositive();
    }

    public int MaxHP()
    {
        // Reads endurance from GameManager's SavedData, not from this instance; if
        // ExpirienceToStats returns 2, the result is 100 + 2 * 25 = 150.
        return (100 + GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.enduranceExpirience) * 25);
    }

    #endregion
}
