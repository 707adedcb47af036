using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;

public class GameCenterService
{

    private static CallBack<Dictionary<string, object>> loginCallBack;


    public static void getLogin(CallBack<Dictionary<string, object>> loginCallBack = null)
    {
        Debug.Log("GameCenterService  getLogin ");
        GameCenterService.loginCallBack = loginCallBack;

#if UNITY_ANDROID
        
        Debug.Log("GameCenterService before  Authenticate ");
        UnityEngine.Social.localUser.Authenticate(HandleAuthenticated);
#endif
    }
    private static void HandleAuthenticated(bool success)
    {
        Debug.Log("*** HandleAuthenticated: success = " + success);

        if (success)
        {

            Debug.Log("Social.localUser.id: " + Social.localUser.id);
            Debug.Log("Social.localUser.userName: " + Social.localUser.userName);
            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("ID", "GC_" + UnityEngine.Social.localUser.id);
            info.Add("nickName", UnityEngine.Social.localUser.userName);
            info.Add("platform", "GC");

            if (loginCallBack != null)
                loginCallBack(info);
        }
        else
        {

        }
    }
}
