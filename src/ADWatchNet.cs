using System;
using UnityEngine;

/// <summary>
/// Tells the server that a rewarded ad was watched.
/// </summary>
public class ADWatchNet : NetWorkSendReceiveBase {
    public const int ADFinishedCode = 0x34;

    public override int[] MessageCodes {
        get { return new int[] { ADFinishedCode }; }
    }

    /// <summary>
    /// callBack gets whether the server granted the reward and the diamonds granted; after it the
    /// diamonds are the server's count.
    /// </summary>
    public void AdFinished(Action<bool, int> callBack) {
        Request(NewMessage(ADFinishedCode), (reply) => {
            if (reply != null && !IsOK(reply)) {
                Debug.Log("AdFinished refused: " + GetString(reply, "error"));
            }
            callBack(IsOK(reply), GetInt(reply, "award"));
            TakeServerDiamonds(reply);
        });
    }
}
