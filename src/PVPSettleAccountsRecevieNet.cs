using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the result of a versus run pushed by the server, for PVPSettleAccountsWindow.
/// </summary>
public class PVPSettleAccountsRecevieNet : NetWorkSendReceiveBase {
    public const int PVPSettleAccountsCode = 0x42;

    /// <summary>
    /// The last result received, or null.
    /// </summary>
    public Dictionary<string, object> settleAccountsData;

    public override int[] MessageCodes {
        get { return new int[] { PVPSettleAccountsCode }; }
    }

    protected override void OnPush(Dictionary<string, object> message) {
        Debug.Log("PVPSettleAccounts received");
        settleAccountsData = message;
    }
}
