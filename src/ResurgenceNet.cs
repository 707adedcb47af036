using System;
using UnityEngine;

/// <summary>
/// Pays the diamonds of a revival.
/// </summary>
public class ResurgenceNet : NetWorkSendReceiveBase {
    public const int ResurgenceCode = 0x32;

    public override int[] MessageCodes {
        get { return new int[] { ResurgenceCode }; }
    }

    /// <summary>
    /// callBack runs when the server has answered (paid or refused), or at once when offline.
    /// </summary>
    public void SendResurgenceMessage(int diamondNum, Action callBack) {
        Request(NewMessage(ResurgenceCode, "cost", diamondNum), (reply) => {
            if (reply != null && !IsOK(reply)) {
                Debug.Log("Resurgence refused: " + GetString(reply, "error"));
            }
            if (callBack != null) {
                callBack();
            }
        });
    }
}
