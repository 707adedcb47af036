using System;

/// <summary>
/// Pays the diamonds of a revival.
/// </summary>
public class ResurgenceNet : NetWorkSendReceiveBase {
    public void SendResurgenceMessage(int diamondNum, Action callBack) {
    }
}
