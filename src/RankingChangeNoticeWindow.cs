/// <summary>
/// Short notice of a ranking change pushed by the server.
/// </summary>
public class RankingChangeNoticeWindow : UIWindowBase {
    public static void StartShowNotice(RankingChangeNoticeData data) {
    }
}
