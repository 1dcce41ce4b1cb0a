/*
 * Each getter returns the int stored in PlayerPrefs or, for a key never set, a default: 1 for
 * music and sound, and 0 for best length, last length, coins, cleared challenges and best time.
 * Challenge mode, multiplayer mode and the longer start are only written here, with no matching
 * getter. Nothing here calls PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// The game's stored settings and records, each kept in PlayerPrefs.
/// </summary>
public static class Constants
{
    public static int GetMusicStatus()
    {
        return PlayerPrefs.GetInt("MusicStatus", 1);
    }

    public static int GetSoundStatus()
    {
        return PlayerPrefs.GetInt("SoundStatus", 1);
    }

    public static int GetMaximumLength()
    {
        return PlayerPrefs.GetInt("MaximumLength", 0);
    }

    public static int GetLastLength()
    {
        return PlayerPrefs.GetInt("LastLength", 0);
    }

    public static void SetChallengeMode(int value)
    {
        PlayerPrefs.SetInt("ChallengeMode", value);
    }

    public static void SetMultiplayerMode(int value)
    {
        PlayerPrefs.SetInt("MultiplayerMode", value);
    }

    public static int GetCoins()
    {
        return PlayerPrefs.GetInt("Coins", 0);
    }

    public static void SetCoins(int value)
    {
        PlayerPrefs.SetInt("Coins", value);
    }

    public static void SetStartLonger(int value)
    {
        PlayerPrefs.SetInt("StartLonger", value);
    }

    public static int GetClearedChallenges()
    {
        return PlayerPrefs.GetInt("ClearedChallenges", 0);
    }

    public static int GetMaximumTime()
    {
        return PlayerPrefs.GetInt("MaximumTime", 0);
    }
}
