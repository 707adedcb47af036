using System;

/// <summary>
/// The player's head icons.
/// </summary>
public class PlayerHeadIconNet : NetWorkSendReceiveBase {
    public void GetUnlockHeadIcon() {
    }

    public void UseHeadIcon(int iconID, Action callBack) {
    }
}
