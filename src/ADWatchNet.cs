using System;

/// <summary>
/// Tells the server that a rewarded ad was watched.
/// </summary>
public class ADWatchNet : NetWorkSendReceiveBase {
    /// <summary>
    /// callBack gets whether the server granted the reward and the diamonds granted.
    /// </summary>
    public void AdFinished(Action<bool, int> callBack) {
    }
}
