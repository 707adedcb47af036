using UnityEngine;

/// <summary>
/// The player's account data held while the game runs. The diamond count and the endless high
/// score are kept in PlayerPrefs under the keys "DiamondNumber" and "HighScore".
/// </summary>
public static class UserData {
    public static string ID;
    public static string nickName = string.Empty;
    public static string platform;          // login platform, e.g. "YK" for a guest
    public static string RegisterData;      // registration date sent with analytics events
    public static bool IsLoginSucess;
    public static bool IsRegister;          // true when the last login created the account
    public static bool IsShared;            // the day's first share has been rewarded
    public static bool TestModel;
    public static int Stamina;
    public static int characterID;          // id of the character the player runs with
    public static int operationModle;       // touch layout of the run HUD, 0 is the default

    public static PlayerLevelData playerLevelData = new PlayerLevelData();

    public static int DiamondNumber {
        get { return PlayerPrefs.GetInt("DiamondNumber", 0); }
        set { PlayerPrefs.SetInt("DiamondNumber", value); }
    }

    public static int HighScore {
        get { return PlayerPrefs.GetInt("HighScore", 0); }
        set { PlayerPrefs.SetInt("HighScore", value); }
    }
}
