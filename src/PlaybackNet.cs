/// <summary>
/// Records of runs on the server: a player uploads the record of a run (the JSON of a
/// PlaybackController.RecordFile) and anyone loads a player's record, by map type and level.
/// </summary>
public class PlaybackNet : NetWorkSendReceiveBase {
    public const int UploadRecordCode = 0x36, LoadRecordCode = 0x37;

    public override int[] MessageCodes {
        get { return new int[] { UploadRecordCode, LoadRecordCode }; }
    }

    /// <summary>
    /// Keeps the record as the player's record of this level (replacing the one held).
    /// </summary>
    public void UploadRecord(int mapType, int levelID, string record) {
        Request(NewMessage(UploadRecordCode, "mapType", mapType, "levelID", levelID, "record", record), (reply) => {
            UnityEngine.Debug.Log("UploadRecord " + (IsOK(reply) ? "ok" : GetString(reply, "error")));
        });
    }

    /// <summary>
    /// callBack gets the record of player ID on this level, or null (none, or offline).
    /// </summary>
    public void LoadRecord(string ID, int mapType, int levelID, CallBack<string> callBack) {
        Request(NewMessage(LoadRecordCode, "ID", ID, "mapType", mapType, "levelID", levelID), (reply) => {
            callBack(IsOK(reply) ? GetString(reply, "record") : null);
        });
    }
}
