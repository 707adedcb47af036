using System;

/// <summary>
/// Reports a share, which the server rewards once a day.
/// </summary>
public class ShareGameNet : NetWorkSendReceiveBase {
    public const int ShareCode = 0x30;

    public override int[] MessageCodes {
        get { return new int[] { ShareCode }; }
    }

    /// <summary>
    /// callBack gets the diamonds awarded, or -1 on failure (already rewarded today, offline).
    /// </summary>
    public void ShareComplete(Action<int> callBack) {
        Request(NewMessage(ShareCode), (reply) => {
            if (IsOK(reply)) {
                UserData.IsShared = true;
            }
            callBack(IsOK(reply) ? GetInt(reply, "award") : -1);
        });
    }
}
