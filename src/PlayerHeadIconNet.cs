using System;
using UnityEngine;

/// <summary>
/// The player's head icons.
/// </summary>
public class PlayerHeadIconNet : NetWorkSendReceiveBase {
    public const int UnlockHeadIconCode = 0x22, UseHeadIconCode = 0x23;

    public override int[] MessageCodes {
        get { return new int[] { UnlockHeadIconCode, UseHeadIconCode }; }
    }

    /// <summary>
    /// The unlocked head icons, synced with the server into PlayerPartUnlockDataController.
    /// </summary>
    public void GetUnlockHeadIcon() {
        SyncUnlockedParts(UnlockHeadIconCode, PlayerPartType.Head);
    }

    /// <summary>
    /// The head icon that others see beside the player's records; the server refuses a locked one.
    /// </summary>
    public void UseHeadIcon(int iconID, Action callBack) {
        Request(NewMessage(UseHeadIconCode, "id", iconID), (reply) => {
            if (reply != null && !IsOK(reply)) {
                Debug.Log("UseHeadIcon refused: " + GetString(reply, "error"));
            }
            if (callBack != null) {
                callBack();
            }
        });
    }
}
