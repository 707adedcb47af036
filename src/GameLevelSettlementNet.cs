/// <summary>
/// Uploads the result of a level, and the diamonds found in an endless run.
/// </summary>
public class GameLevelSettlementNet : NetWorkSendReceiveBase {
    public const int LevelSettlementCode = 0x33, EndlessSettlementCode = 0x38;

    public override int[] MessageCodes {
        get { return new int[] { LevelSettlementCode, EndlessSettlementCode }; }
    }

    /// <summary>
    /// The server adds the run's diamonds; the diamonds become the server's count.
    /// </summary>
    public void SendEndlessData(int score, int diamonds) {
        Request(NewMessage(EndlessSettlementCode, "score", score, "diamonds", diamonds), (reply) => {
            if (IsOK(reply)) {
                TakeServerDiamonds(reply);
            }
        });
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
