/*
 * Picks the login SDK from the "SDKLoginType" setting and routes the resulting player info into
 * LoginController. For Google Play it activates Play Games and authenticates through
 * GameCenterService. For HuaWei_InTouch it passes the same callback to InTouchSDKManager.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public class SDKLoginController
{
    public static void Login() {
        SDKLoginType loginType = (SDKLoginType)(int)Singleton<SettingConfigController>.Instance.GetData("SDKLoginType").GetValue();
        if (loginType == SDKLoginType.GooglePlay)
        {
           
            Debug.Log("loginType " + SDKLoginType.GooglePlay);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.InitializeInstance(GooglePlayGames.BasicApi.PlayGamesClientConfiguration.DefaultConfiguration);
            PlayGamesPlatform.Activate();
            GameCenterService.getLogin(LoginInfoCallBack);
        }
        else if (loginType == SDKLoginType.HuaWei_InTouch)
        {
            InTouchSDKManager.Instance.Init(LoginInfoCallBack);
        }
    }

    /// <summary>
    /// The info must hold "ID", "platform" and "nickName"; GameCenterService's success path
    /// supplies all three before the login message is saved.
    /// </summary>
    static void LoginInfoCallBack(Dictionary<string, object> info)
    {
        LoginController.userID = info["ID"].ToString();
        LoginController.platform = info["platform"].ToString();
        LoginController.nickName = info["nickName"].ToString();
        LoginController.SaveLoginMessage();
    }
}
