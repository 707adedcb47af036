using System;
using System.Collections.Generic;

/// <summary>
/// Login, logout and the player's profile.
/// </summary>
public class LoginMessageNet : NetWorkSendReceiveBase {
    public void Login(Dictionary<string, object> loginInfo) {
    }

    public void Logout() {
    }

    /// <summary>
    /// Asks for the player's profile (diamonds, stamina...); callBack runs when it has come.
    /// </summary>
    public void GetPlayerInfo(Action callBack = null) {
    }
}
