/// <summary>
/// Receives the result of a versus run pushed by the server.
/// </summary>
public class PVPSettleAccountsRecevieNet : NetWorkSendReceiveBase {
}
