/// <summary>
/// Values of the current run and of the last level result, shared between the game logic and
/// the windows.
/// </summary>
public static class GameData {
    // current run
    public static int GetCoinNum;
    public static int GetDiamondNum;
    public static int HighScore;            // score of the current endless run
    public static int MaxDistance;
    public static float TimeCost;
    public static int MadRunAward;
    public static float MadRunEnergy;
    public static float MadRunLastTime;
    public static bool IsMadRun;
    public static bool isTimeOut;
    public static int resurgenceTimesInGame;
    public static bool dataEyeLastDie;

    // levels
    public static LevelMapType levelMapType;
    public static MapModelInfo levelMapModelInfo;
    public static LevelData levalResultData;
    public static LevelData levalShowUnlockFXData;
    public static LevelHighScorePlayer levelHighScorePlayer;
    public static bool isCheckHeightResult;
    public static bool isCaculateFirst3Star;
    public static int getTopAwardDiamond;
    public static UnlockCondition unlockItem;
}
