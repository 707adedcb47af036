/// <summary>
/// Uploads the result of a level.
/// </summary>
public class GameLevelSettlementNet : NetWorkSendReceiveBase {
    public const int LevelSettlementCode = 0x33;

    public override int[] MessageCodes {
        get { return new int[] { LevelSettlementCode }; }
    }

    /// <summary>
    /// callBack gets the diamonds awarded for taking the level's record (0 if none).
    /// </summary>
    public void SendLevelData(LevelMapType mapType, LevelData levelData, CallBack<int> callBack) {
        Request(NewMessage(LevelSettlementCode, "mapType", (int)mapType, "level", PlayerLevelDataNet.ToMessage(levelData)), (reply) => {
            if (callBack != null) {
                callBack(IsOK(reply) ? GetInt(reply, "award") : 0);
            }
        });
    }
}
