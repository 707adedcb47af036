using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Login, logout and the player's profile.
/// </summary>
public class LoginMessageNet : NetWorkSendReceiveBase {
    public const int LoginCode = 0x01, LogoutCode = 0x02, PlayerInfoCode = 0x03;
    /// <summary>
    /// The sign-in that SignInNet sends; its reply comes here and needs nothing: SignInWindow asks
    /// for the profile when it closes.
    /// </summary>
    public const int SignInCode = 0x27;

    public override int[] MessageCodes {
        get { return new int[] { LoginCode, LogoutCode, PlayerInfoCode, SignInCode }; }
    }

    /// <summary>
    /// loginInfo: ID, nickName, platform and, for some platforms, deviceID. The reply fills
    /// UserData, dispatches EventEnum.LoginSucess and opens SignInWindow when the day's sign-in
    /// reward is due.
    /// </summary>
    public void Login(Dictionary<string, object> loginInfo) {
        Dictionary<string, object> message = new Dictionary<string, object>(loginInfo);
        message["MC"] = LoginCode;
        Request(message, OnLogin);
    }

    void OnLogin(Dictionary<string, object> reply) {
        if (!IsOK(reply)) {
            Debug.Log("Login failed: " + GetString(reply, "error"));
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "loginoutFail");
            return;
        }
        UserData.IsRegister = GetBool(reply, "isRegister");
        UserData.RegisterData = GetString(reply, "registerDate");
        SetPlayerInfo(reply);
        UserData.IsLoginSucess = true;
        // the stamina counted here while offline (costs, recovery) goes to the server
        GALMETOR.NetworkManager.Instance.GetMessageController<StaminaChangeNet>().ChangeStamina(UserData.Stamina);
        Debug.Log("Login: " + UserData.ID + " " + UserData.nickName + " diamonds " + UserData.DiamondNumber);
        GlobalEvent.DispatchEvent(EventEnum.LoginSucess);

        // 今日签到奖励
        if (GetBool(reply, "signIn")) {
            int diamondNum = GetInt(reply, "signInDiamond");
            SignInWindow.isOpen = true;
            UIManager.Instance.OpenWindow<SignInWindow>((win) => {
                ((SignInWindow)win).Initialize(diamondNum);
            });
        }
    }

    public void Logout() {
        UserData.IsLoginSucess = false;
        SendMessage(NewMessage(LogoutCode));
    }

    /// <summary>
    /// Asks for the player's profile (diamonds, stamina...); callBack runs when it has come (or at
    /// once when offline).
    /// </summary>
    public void GetPlayerInfo(Action callBack = null) {
        Request(NewMessage(PlayerInfoCode), (reply) => {
            if (IsOK(reply)) {
                SetPlayerInfo(reply);
                GALMETOR.NetworkManager.Instance.GetMessageController<StaminaChangeNet>().SetServerStamina(GetInt(reply, "stamina"));
                GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
            }
            if (callBack != null) {
                callBack();
            }
        });
    }

    static void SetPlayerInfo(Dictionary<string, object> reply) {
        UserData.ID = GetString(reply, "ID");
        UserData.nickName = GetString(reply, "nickName");
        UserData.platform = GetString(reply, "platform");
        UserData.DiamondNumber = GetInt(reply, "diamond");
        UserData.IsShared = GetBool(reply, "isShared");
    }
}
