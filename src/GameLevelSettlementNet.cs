/// <summary>
/// Uploads the result of a level.
/// </summary>
public class GameLevelSettlementNet : NetWorkSendReceiveBase {
    /// <summary>
    /// callBack gets the diamonds awarded for a new record (0 if none).
    /// </summary>
    public void SendLevelData(LevelMapType mapType, LevelData levelData, CallBack<int> callBack) {
    }
}
