using System;

/// <summary>
/// Reports a share, which the server rewards once a day.
/// </summary>
public class ShareGameNet : NetWorkSendReceiveBase {
    /// <summary>
    /// callBack gets the diamonds awarded, or -1 on failure.
    /// </summary>
    public void ShareComplete(Action<int> callBack) {
    }
}
