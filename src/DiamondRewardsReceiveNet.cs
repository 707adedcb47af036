/*
 * This handler reacts to server pushes with code 0x40. The base class routes messages with that
 * code to OnPush. The award is added to the stored diamonds, then events refresh the player info
 * and show a hint with the "awardDiamond" key and the amount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the diamond rewards pushed by the server.
/// </summary>
public class DiamondRewardsReceiveNet : NetWorkSendReceiveBase {
    public const int DiamondRewardsCode = 0x40;

    public override int[] MessageCodes {
        get { return new int[] { DiamondRewardsCode }; }
    }

    protected override void OnPush(Dictionary<string, object> message) {
        int award = GetInt(message, "award");
        Debug.Log("DiamondRewards: " + award);
        // The award is added to the current count, not used to replace it.
        UserData.DiamondNumber += award;
        GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "awardDiamond", award);
    }
}
