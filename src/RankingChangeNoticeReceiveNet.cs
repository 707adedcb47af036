/// <summary>
/// Receives the ranking changes pushed by the server.
/// </summary>
public class RankingChangeNoticeReceiveNet : NetWorkSendReceiveBase {
}
