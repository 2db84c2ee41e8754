using UnityEngine;

/// <summary>
/// The saved progress, kept in PlayerPrefs: the current bike, money, and each level's stars, best
/// time and lock.
/// </summary>
public static class PrefsHelper
{
    public static int getCurrentBike()
    {
        return PlayerPrefs.GetInt("current_bike", 0);
    }

    public static int GetMoney()
    {
        return PlayerPrefs.GetInt("money", 0);
    }

    public static void AddMoney(int amount)
    {
        PlayerPrefs.SetInt("money", GetMoney() + amount);
    }

    public static void DeductMoney(int amount)
    {
        AddMoney(-amount);
    }

    public static void SetLevelStars(int level, int stars)
    {
        PlayerPrefs.SetInt("level_stars_" + level, stars);
    }

    /// <summary>
    /// The best time in whole seconds, or -1 when the level has no record.
    /// </summary>
    public static int GetLevelTime(int level)
    {
        return PlayerPrefs.GetInt("level_time_" + level, -1);
    }

    public static void SetLevelTime(int level, int seconds)
    {
        PlayerPrefs.SetInt("level_time_" + level, seconds);
    }

    public static void UnlockLevel(int level)
    {
        PlayerPrefs.SetInt("level_unlocked_" + level, 1);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
