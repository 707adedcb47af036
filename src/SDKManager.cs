/*
 * Handles an Android platform login and reports analytics through SingleSDK and EventStream. The
 * lazy Instance creates a GameObject named "SDKManager" on first use. Awake subscribes to the
 * network connect event, whose first firing initializes SingleSDK. Login calls UserLogin on the
 * current Android activity, and the answer returns as a JSON string to OnLoginResult. LogEvent and
 * PayEvent build pipe-separated records for SingleSDK and share one static parameter dictionary
 * and timestamp. The remaining static methods pass typed events to EventStream, catching and
 * logging any exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SingleSDKForUnity;
using GALMETOR.MiniJSON;



public class SDKManager : MonoBehaviour
{
    static SDKManager instance = null;

    /// <summary>
    /// If no SDKManager has run Awake yet, this creates one. Awake reassigns instance on every
    /// wake, so a later copy replaces the earlier one.
    /// </summary>
    public static SDKManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("SDKManager");
                instance = obj.AddComponent<SDKManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        Debug.Log("SDKManager Awake");
        instance = this;
        // Each Awake adds another NetConnect handler; the SingleSDKisInit flag makes every call
        // after the first return at once.
        GlobalEvent.AddEvent(NetworkEvent.ConnectSuccess, NetConnect);
    }

    //---------------------------------------Sdk初始化----------------------------- 
    public CallBack<Dictionary<string, object>> SDKLoginCallBack;
    public string appID = string.Empty;
    public string key = string.Empty;


    public void Login()
    {
        GlobalEvent.DispatchEvent(EventEnum.ShowLoadingDialog, "getAuthorize");
        // The using blocks release the Java references once UserLogin has been called.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("UserLogin");
            }
        }
    }

    public void OnLoginResult(string res)
    {
        if (SDKLoginCallBack != null)
        {

        }
        UIManager.Instance.HideWindow("ShowWaringDialogWindow");
        Dictionary<string, object> info = Json.Deserialize(res) as Dictionary<string, object>;
        // Only a parsed object whose "code" reads "0" reaches LoginController.Login. Any other
        // answer shows the failure dialog and logs the raw string.
        if (info != null && info["code"].ToString() == "0")
        {
            LoginController.Login(info);
        }
        else {
            GlobalEvent.DispatchEvent(EventEnum.ShowLoadingDialog, "loginoutFail");
            Debug.LogError("get user info result : " + res);
        }
    }




    //----------------------------------------------SingleSDK-------------------------------------
    static bool SingleSDKisInit = false;

    private static void NetConnect(object[] objs)
    {
        InitSingleSDKForNet();
        Debug.Log("NetConnect_______");
    }

    static string SingleSDKGameID = "SINGLESDK_GAME_ID";
    public static void InitSingleSDKForNet()
    {
        if (SingleSDKisInit)
            return;
        // The flag is set before any SDK call, so a start that throws is never retried.
        SingleSDKisInit = true;
        Debug.Log("------InitSingleSDKForNet Start----");
        SingleSDKOpenApi.getInstance().StartWithGameId(SingleSDKGameID);
        Debug.Log("------InitSingleSDKForNet----");
        SingleSDKOpenApi.getInstance().EnterGame();
        CallBackUnity.getInstance().OnLogin += (int code, string msg) =>
        {
            // Code 1 is taken as a successful SingleSDK login, and msg then holds the uid kept in
            // SingleSDK_Variables.
            if (code == 1)
            {
                SingleSDK_Variables.uid = msg;
            }
        };

        //General anormal exception callback
        CallBackUnity.getInstance().OnExecption += (int code, string msg) =>
        {
            Debug.LogError(msg);
        };

        // Login is requested only after both handlers are attached, so its answer finds them in
        // place.
        SingleSDKOpenApi.getInstance().Login();
        SingleSDKOpenApi.getInstance().SetLogPolicy(SingleLogPolicy.Debug);
    }

    /// <summary>
    /// Shared by LogEvent and PayEvent and cleared at the start of each; the SDK receives the same
    /// dictionary instance every time.
    /// </summary>
    static Dictionary<string, string> parametersDic = new Dictionary<string, string>();

    static string strYMDT = string.Empty;//时间

    static string YunYingShangID = "2383";
    static string HunFuID = "1362";
    static string FuID = "1361310001";

    public void LogEvent(string EventName, string EventMessage = "")
    {
        try
        {
            if (!SingleSDKisInit)
                return;
            parametersDic.Clear();



            // Stored in a static field, so PayEvent reuses the timestamp of the last LogEvent, or
            // an empty string if none has run.
            strYMDT = DateTime.Now.ToString("yyyy-MM-dd HH：mm：ss：ffff");

            if (EventName == "RoleReg")//用户注册
            {
                parametersDic.Add("action", EventName);
                // A record starts with its type name and a per-type counter, then the fixed IDs,
                // the timestamp and player fields. RoleRegID++ yields the old value, so the first
                // record is RoleReg_0.
                parametersDic.Add("msg", "RoleReg|RoleReg_" + ((RoleRegID++)) + "|1.1|" + YunYingShangID + "|" + HunFuID + "|" + FuID + "|" + strYMDT + "|" + "127.0.0.1|" + SystemInfo.deviceUniqueIdentifier + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UserData.ID.ToString() + "|1|0|" + UserData.RegisterData + "|" + YunYingShangID);
            }
            else if (EventName == "RoleLogin")//角色登录
            {
                parametersDic.Add("action", EventName);
                parametersDic.Add("msg", "RoleLogin|RoleLogin_" + ((RoleLoginID++)) + "|1.1|" + YunYingShangID + "|" + HunFuID + "|" + FuID + "|" + strYMDT + "|" + "127.0.0.1|" + SystemInfo.deviceUniqueIdentifier + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UserData.ID.ToString() + "|1|" + UserData.nickName.ToString() + "|||||" + UserData.RegisterData + "|||" + UserData.Stamina.ToString() + "|" + UserData.DiamondNumber.ToString() + "|||0|app||");

                string version = Singleton<SettingConfigController>.Instance.GetData("Versions").GetValue().ToString();
            }
            else if (EventName == "PayRecharge")//充值消息
            {
            }
            else if (EventName == "pvp_started" || EventName == "pvp_end")
            {
                parametersDic.Add("action", EventName);
                // Pvp and endless events use the BhBehavior layout but put the event name itself
                // in the second field, without a counter.
                parametersDic.Add("msg", "BhBehavior|" + EventName + "|1.1|" + YunYingShangID + "|" + HunFuID + "|" + FuID + "|" + strYMDT + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UserData.ID.ToString() + "|1|" + UserData.nickName.ToString() + "||||" + UserData.RegisterData + "||" + EventName.ToString() + "|" + EventMessage.ToString() + "||0||0|app||");


            }
            else if (EventName == "endless_start" || EventName == "endless_end")
            {
                parametersDic.Add("action", EventName);
                parametersDic.Add("msg", "BhBehavior|" + EventName + "|1.1|" + YunYingShangID + "|" + HunFuID + "|" + FuID + "|" + strYMDT + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UserData.ID.ToString() + "|1|" + UserData.nickName.ToString() + "||||" + UserData.RegisterData + "||" + EventName.ToString() + "|" + EventMessage.ToString() + "||0||0|app||");
            }
            else//其它
            {
                // Any other name goes out under the "BhBehavior" action with a BhBehaviorID
                // counter, and the name and EventMessage appear later in the record.
                parametersDic.Add("action", "BhBehavior");
                parametersDic.Add("msg", "BhBehavior|BhBehavior_" + (BhBehaviorID++) + "|1.1|" + YunYingShangID + "|" + HunFuID + "|" + FuID + "|" + strYMDT + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UserData.ID.ToString() + "|1|" + UserData.nickName.ToString() + "||||" + UserData.RegisterData + "||" + EventName.ToString() + "|" + EventMessage.ToString() + "||0||0|app||");
            }


            // Added for every branch; for "PayRecharge" it is the only entry, since that branch
            // adds none.
            parametersDic.Add("game_id", SingleSDKGameID);

            SingleSDKOpenApi.getInstance().LogEvent(parametersDic);
           
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }
    /// <summary>
    /// These counters are instance fields that start at 0 for each SDKManager, while PayRechargeID
    /// is static and shared.
    /// </summary>
    int RoleLoginID = 0;
    int RoleRegID = 0;
    int BhBehaviorID = 0;
    //付款事件
    static int PayRechargeID = 0;

    /// <summary>
    /// There is no SingleSDKisInit check and no game_id entry here, and strYMDT is not refreshed.
    /// </summary>
    public static void PayEvent(string GoodsID, string price, string currencyType)
    {
        try
        {
            parametersDic.Clear();
            Debug.Log("PayEvent :GoodsID: " + GoodsID + " price: " + price + " currencyType:" + currencyType);

            string msg = "PayRecharge|PayRecharge_" + ((PayRechargeID++)) + "|1.1|" + YunYingShangID + "|" + HunFuID + "|" + FuID + "|" + strYMDT + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UserData.ID.ToString() + "|1|" + UserData.nickName.ToString() + "||||" + UserData.RegisterData + "||1|" + GoodsID + "|1|0|" + GoodsID + "|" + price + "|" + currencyType + "||" + UserData.DiamondNumber.ToString() + "|0|0";
            Debug.Log("msg: " + msg);
            parametersDic.Add("action", "PayRecharge");
            parametersDic.Add("msg", msg);

            SingleSDKOpenApi.getInstance().LogEvent(parametersDic);
          
            // The purchase is also tracked on EventStream; an exception in the SingleSDK call
            // skips this line and is only logged.
            Net.Zenlevel.EventStream.Instance.Track(new EventStreamPayEvt(GoodsID, price, currencyType));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 打点，点击按钮
    /// </summary>
    public static void ButtonClickEvt(string button_id, string element_id)
    {
        Debug.Log("ButtonClickEvt " + button_id + "  " + element_id);
        try
        {
            // Each EventStream helper wraps its arguments in one typed event and logs, rather than
            // throws, any failure.
            Net.Zenlevel.EventStream.Instance.Track(new EventStreamButtonClickEvt(button_id, element_id));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 打点，app 状态改变
    /// </summary>
    /// <param name="EventName"></param>
    public static void AppStateEvt(string EventName)
    {
        Debug.Log("AppStateEvt " + EventName);
        try
        {
            Net.Zenlevel.EventStream.Instance.Track(new EventStreamAppStateEvt(EventName));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 打点，关卡
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="map_id">第几章</param>
    /// <param name="level_result">0-胜利 1-失败</param>
    /// <param name="level_stars">0-无星 1-1星 .....</param>
    public static void LevelStateEvt(string eventName, string map_id, int level_result, int level_stars)
    {
        try
        {
            Net.Zenlevel.EventStream.Instance.Track(new EventStreamLevelStateEvt(eventName, map_id, level_result, level_stars));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 打点,物品改变
    /// </summary>
    /// <param name="item_name"></param>
    public static void ItemChangeEvt( string eventName, string item_name, int item_amount,string reason)
    {
        try
        {
            Net.Zenlevel.EventStream.Instance.Track(new EventStreamItemStateEvt(eventName, item_name, item_amount,reason));
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }
}
