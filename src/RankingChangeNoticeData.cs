/// <summary>
/// A ranking change pushed by the server (someone beat the player's record, or the player beat
/// someone's).
/// </summary>
public class RankingChangeNoticeData {
    public int noticeType;
    public string ID;
    public string playerNickName;
    public bool isBeatMe;
    public int rank;
    public int Score;
    public int missionType;     // (int)LevelMapType
    public int missionID;
    public int time;
}
