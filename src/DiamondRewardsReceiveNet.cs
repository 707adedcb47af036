/// <summary>
/// Receives the diamond rewards pushed by the server.
/// </summary>
public class DiamondRewardsReceiveNet : NetWorkSendReceiveBase {
}
