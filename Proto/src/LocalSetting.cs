/*
 * Wraps PlayerPrefs for typed reads and writes and lists the key names used with it. Global
 * methods use the key as given. User methods prefix the key with the current GameFrame UID, so
 * each account keeps its own values, and they need GameFrame's singleton to be initialized first.
 */
using UnityEngine;


public static class LocalSetting
{
    public const string ScreenSize = "SCREEN_SIZE";
    public const string ScreenFull = "SCREEN_FULL";
    public const string ScreenFps = "SCREEN_FPS";
    public const string Language = "LANGUAGE";
    public const string LastAccount = "LAST_ACCOUNT";
    public const string LastPassword = "LAST_PASSWORD";
    public const string BGMVolume = "BGM_VOLUME";
    public const string EffectVolume = "EFFECT_VOLUME";
    public const string RoomCardType = "ROOM_CARD_TYPE";
    public const string CardSortType = "CARD_SORT_TYPE";
    public const string GameAutoSale = "GAME_AUTO_SALE";

    /// <summary>
    /// Checks the key exactly as passed, so for a user-scoped value the caller must build the UID
    /// prefix itself.
    /// </summary>
    public static bool HasSaveKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    //global save data
    public static void SaveGlobalString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
    public static string GetGlobalString(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }
    public static void SaveGlobalInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetGlobalInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SaveGlobalFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public static float GetGlobalFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    /// <summary>
    /// Bools are stored as the int 1 or 0; on read only 1 counts as true, so any other stored int
    /// reads as false.
    /// </summary>
    public static void SaveGlobalBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
    public static bool GetGlobalBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }
    //user save data

    public static void SaveUserString(string key, string value)
    {
        PlayerPrefs.SetString(MgrSingleton<GameFrame>.Instance.UID + "_" + key, value);
    }
    /// <summary>
    /// Takes no default value; a missing key returns PlayerPrefs' own default, an empty string.
    /// </summary>
    public static string GetUserString(string key)
    {
        return PlayerPrefs.GetString(MgrSingleton<GameFrame>.Instance.UID + "_" + key);
    }
    public static void SaveUserInt(string key, int value)
    {
        PlayerPrefs.SetInt(MgrSingleton<GameFrame>.Instance.UID + "_" + key, value);
    }
    public static int GetUserInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(MgrSingleton<GameFrame>.Instance.UID + "_" + key, defaultValue);
    }

    public static void SaveUserFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(MgrSingleton<GameFrame>.Instance.UID + "_" + key, value);
    }
    public static float GetUserFloat(string key, float defaultValue = 0.0f)
    {
        return PlayerPrefs.GetFloat(MgrSingleton<GameFrame>.Instance.UID + "_" + key, defaultValue);
    }

    public static void SaveUserBool(string key, bool value)
    {
        PlayerPrefs.SetInt(MgrSingleton<GameFrame>.Instance.UID + "_" + key, value ? 1 : 0);
    }
    public static bool GetUserBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(MgrSingleton<GameFrame>.Instance.UID + "_" + key, defaultValue ? 1 : 0) == 1;
    }
}
