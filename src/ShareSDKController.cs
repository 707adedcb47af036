/*
 * Wraps the ShareSDK component for social login, sharing and friend lists, and is reached through
 * the static Instance that Awake sets. Authorize records whether the result should log in.
 * OnAuthResultHandler stores the authorized platform in platformType, which GetAuthInfo,
 * ShareContent, CancelAuthorize and GetFriendList act on; for a login it builds a dictionary of
 * platform, ID, nickName and headIcon for LoginController.Login. ShareGame captures a screenshot
 * and either opens ShareMenuWindow or calls TryShareMessage, which authorizes first when the
 * target platform differs and then composes the text in ShareMessage. Friend results become
 * CharacterDataItem lists set on AddFriendsData.GetFriendsList.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using GALMETOR;
using GALMETOR.MiniJSON;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
 

/// <summary>
/// Unity adds a ShareSDK component next to this one, so the GetComponent call in Awake has one to
/// find.
/// </summary>
[RequireComponent(typeof(ShareSDK))]
public class ShareSDKController : MonoBehaviour  {

    [HideInInspector]
    private ShareSDK ssdk;
    /// <summary>
    /// The platform of the last successful authorization; Unknown means none, which makes
    /// GetAuthInfo return null, GetFriendList return -1 and CancelAuthorize do nothing.
    /// </summary>
    public PlatformType platformType;

    /// <summary>
    /// Set by each Authorize call and read when an auth result arrives, so only the most recent
    /// call decides whether a success logs in.
    /// </summary>
    private  bool isAuthorizeAndLogin = false;
    /// <summary>
    /// Raised by TryShareMessage before it authorizes, and lowered by its one-shot auth handler
    /// just before sharing.
    /// </summary>
    private bool isTryShareMessage = false;

    /// <summary>
    /// Maps each platform to the auth-info keys that hold the user ID, nickname and head icon;
    /// Awake adds QQ and WeChat entries to the Android list only.
    /// </summary>
    [HideInInspector]
    public UnityPlatformKeyForAuthInfo unityPlatformKeyForAuthInfo = new UnityPlatformKeyForAuthInfo();

    private string content = string.Empty;

    /// <summary>
    /// Set to the last instance whose Awake ran; null before that.
    /// </summary>
    public static ShareSDKController Instance = null;

    void Awake()
    {
        Instance = this;
        ssdk = this.gameObject.GetComponent<ShareSDK>();
        // Handlers are assigned with "=", so any handler added earlier is dropped. The share-retry
        // handler that TryShareMessage adds with "+=" removes itself on the next auth result.
        ssdk.authHandler = new ShareSDK.EventHandler(OnAuthResultHandler);
        ssdk.shareHandler = new ShareSDK.EventHandler(OnShareResultHandler);
        ssdk.showUserHandler = new ShareSDK.EventHandler(OnGetUserInfoResultHandler);
        ssdk.getFriendsHandler = new ShareSDK.EventHandler(OnGetFriendsResultHandler);
        ssdk.followFriendHandler = new ShareSDK.EventHandler(OnFollowFriendResultHandler);

        PlatformKeyForAuthInfo QQKey = new PlatformKeyForAuthInfo();
        PlatformKeyForAuthInfo WeChatKey = new PlatformKeyForAuthInfo();

        QQKey.platformType = PlatformType.QQ;
        WeChatKey.platformType = PlatformType.WeChat;
        QQKey.ID = "userID";
        QQKey.nickName = "userName";
        QQKey.headIcon = "userIcon";
        // WeChat's headIcon is left at the class default, which is the same "userIcon" key set for
        // QQ.
        WeChatKey.ID = "userID";
        WeChatKey.nickName = "userName";

        unityPlatformKeyForAuthInfo.unityAndroidPlatform.Add(QQKey);
        unityPlatformKeyForAuthInfo.unityAndroidPlatform.Add(WeChatKey);
    }

    /// <summary>
    /// 授权成功时是否请求获取用户信息
    /// </summary>
    /// <param name="platform"></param>
    public int Authorize(PlatformType platform, bool isAuthorizeAndLogin = true)
    {
        // Only FaildToConnect is refused here, returning -1; any other state goes on to the SDK,
        // unlike ShareGame.
        if (NetworkManager.Instance.networkState == NetworkState.FaildToConnect)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "plaeaseConnectToServer");
            return -1;
        }

        // Clearing first means platformType stays Unknown until the new result arrives, so
        // GetFriendList returns -1 in between.
        CancelAuthorize();
        this.isAuthorizeAndLogin = isAuthorizeAndLogin;
        // The share flow passes false, so it shows no loading dialog and its success does not log
        // in.
        if (isAuthorizeAndLogin)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowLoadingDialog, "getAuthorize");
        }

        return ssdk.Authorize(platform);
    }

    /// <summary>
    /// 获取授权信息
    /// </summary>
    /// <returns></returns>
    public Hashtable GetAuthInfo()
    {
        if (platformType == PlatformType.Unknown)
        {
            return null;
        }
        return ssdk.GetAuthInfo(platformType);
    }

    public int ShareContent(ShareContent content)
    {
        // Targets whatever platform is authorized now; ShareMessage only reaches here once
        // platformType matches the share target.
        return ssdk.ShowShareContentEditor(this.platformType, content);
    }

    public void CancelAuthorize()
    {
        if (platformType == PlatformType.Unknown)
        {
            return;
        }
        ssdk.CancelAuthorize(platformType);
        // Reset after the SDK call so later calls see no authorized platform.
        platformType = PlatformType.Unknown;
    }

    /// <summary>
    /// count and page go straight to the SDK; AddFriendWindow asks for 15 entries of page 0.
    /// </summary>
    public int GetFriendList(int count, int page)
    {
        if (platformType == PlatformType.Unknown)
        {
            return -1;
        }
        return ssdk.GetFriendList(platformType, count, page);
    }

    public void ShareGame()
    {
        // Stricter than Authorize: any state other than ConnectSucess blocks sharing.
        if(NetworkManager.Instance.networkState != NetworkState.ConnectSucess)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "plaeaseConnectToServer");
            return;
        }
        Photoshot.Instance.CaptureScreenshot((string ImagePath) =>
        {
            // The enum name is compared with the UserData.platform string, for example QQ against
            // "QQ". With no authorization or a mismatch, the user picks a platform in
            // ShareMenuWindow, which receives the image path.
            if (Instance.platformType == PlatformType.Unknown || Instance.platformType.ToString() != UserData.platform)
            {
                UIManager.Instance.OpenWindow<ShareMenuWindow>((UIWindowBase win) =>
                {
                    ((ShareMenuWindow)win).imagePath = ImagePath;
                });
            }
            else
            {
                Debug.Log("CaptureScreenshot.Imagepath : " + ImagePath);
                // Here platformType already equals UserData.platform, so TryShareMessage skips
                // authorization and shares at once.
                Instance.TryShareMessage(ImagePath, UserData.platform, GameLogicManager.instance.currentGameModel);
            }
        });
    }

    /// <summary>
    /// Returns false only when the platform name does not parse; a true result does not mean the
    /// share happened, since it may still wait on authorization.
    /// </summary>
    public bool TryShareMessage(string imagePath, string _platformType, GameModel gameModel)
    {
        PlatformType platform = PlatformType.Unknown;
        try
        {
            // Enum.Parse is case-sensitive here and throws on null, empty or unknown names, so
            // "qq" fails where "QQ" succeeds.
            platform = (PlatformType) Enum.Parse(typeof (PlatformType), _platformType);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false;
        }

        // This flag makes the handler below share at most once per call.
        isTryShareMessage = true;
        if (platformType != platform)
        {
            // The handler is added after Authorize is called. A result delivered before it is
            // attached would not trigger the share.
            Authorize(platform, false);
            // The handler hears only the next auth result, then removes itself, so a later login
            // auth neither shares nor shows a share-fail hint.
            ShareSDK.EventHandler onAuth = null;
            onAuth =
                (int reqID, ResponseState state, PlatformType type, Hashtable result) =>
                {
                    ssdk.authHandler -= onAuth;
                    if (state == ResponseState.Success)
                    {
                        // Awake attached OnAuthResultHandler first, and delegates run in the order
                        // they were added, so it has already stored the new platformType when this
                        // calls ShareMessage.
                        if (isTryShareMessage)
                        {
                            isTryShareMessage = false;
                            ShareMessage(imagePath, gameModel);
                        }
                    }
                    else
                    {
                        // Any non-success result, cancel included, shows the share-fail hint.
                        GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "shareFail");
                    }
                };
            ssdk.authHandler += onAuth;
        }
        else
        {
            ShareMessage(imagePath, gameModel);
        }
        return true;
    }

    private void ShareMessage(string imagePath, GameModel gameModel)
    {
        List<NormalURLConfig> urls = ConfigDataManager.GetConfig<NormalURLConfig>();

        // The title link and image link come from NormalURLConfig entries whose key field is
        // shareTitleURL and shareImageUrl.
        NormalURLConfig sharePath = Utils.GetItemFromFieldValue(urls, "key", "shareTitleURL");
        NormalURLConfig shareImg = Utils.GetItemFromFieldValue(urls, "key", "shareImageUrl");
        ShareContent msg = new ShareContent();
        msg.SetImagePath(imagePath);
        // The default text carries the high score; mission mode replaces it with the time and the
        // level.
        string text = UILangLocalManager.GetText("shareText", GameData.HighScore);
        if (gameModel == GameModel.missionModel)
        {
            // useTime is in hundredths of a second, e.g. 12345 gives 2 minutes and 3 seconds. The
            // result text shows whole minutes and whole seconds, and the level number is shown 1-based.
            int minutes = GameData.levalResultData.useTime/6000;
            int seconds = (GameData.levalResultData.useTime%6000)/100;
            text = UILangLocalManager.GetText("shareTextLevel", minutes, seconds, GameData.levalResultData.levelID+1);
        }
        msg.SetText(text);
        msg.SetImageUrl(shareImg.URL);
        msg.SetTitle(UILangLocalManager.GetText("shareTitle"));
        msg.SetTitleUrl(sharePath.URL);
        msg.SetShareType(2);
        ShareContent(msg);
         
    }

    /// <summary>
    /// On success it records the platform; only for a login authorization does it read the auth
    /// info and hand a user dictionary to LoginController.Login.
    /// </summary>
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        content += "OnAuthResultHandler :" + MiniJSON.jsonEncode(result);
        if (state == ResponseState.Success)
        {
            platformType = type;
            if (isAuthorizeAndLogin)//如果 请求授权 并且 登录 则 
            {
                Hashtable userData = ssdk.GetAuthInfo(type);
                 PlatformType lastPlatformType;
                if (type == PlatformType.QQ)
                    lastPlatformType = PlatformType.QQ;
                else if (type == PlatformType.WeChat)
                    lastPlatformType = PlatformType.WeChat;
                else
                    lastPlatformType = type;

                Dictionary<string, object> temp = new Dictionary<string, object>();
                Debug.Log("authorize success !Platform :" + type);

                content += "authorize success !Platform :" + type;
                content = content + "get user info result : " + (MiniJSON.jsonEncode(userData));

                try
                {
                    temp.Add("platform", lastPlatformType.ToString());
                    // Which key set is used depends on Application.platform; outside Android and
                    // iPhone the default keys are used.
                    PlatformKeyForAuthInfo key = unityPlatformKeyForAuthInfo.GetPlatformKeyForAuthInfo(type);
                    // ID is the platform name joined to the platform's user ID, so QQ with user ID
                    // 123 gives "QQ_123". A missing key reads as null from the Hashtable, giving
                    // "QQ_".
                    temp.Add("ID", type.ToString() + "_" + userData[key.ID]);
                    temp.Add("nickName", userData[key.nickName]);
                    temp.Add("headIcon", userData[key.headIcon]);
                }
                catch (Exception e)
                {
                    Debug.LogError("temp : "+ Json.Serialize(temp));
                    Debug.LogError("提取登录信息失败： " +e);
                }

                // Login is called even when extraction threw, with whatever entries were added
                // before the exception.
                LoginController.Login(temp);
            }
            // Returning here keeps a success out of the fail and cancel logging below.
            return;
        }

        if (state == ResponseState.Fail)
        {
            // Fail results carry the error in their stack and msg entries.
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);

            Debug.LogError("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            content += "fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"];
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");

            Debug.LogError("cancel !");
            content += "cancel !";
        }
    }

    /// <summary>
    /// Only logs the outcome.
    /// </summary>
    void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            Debug.Log("get user info result : " + (MiniJSON.jsonEncode(result)));
            print("Get userInfo success !Platform :" + type);
        }

        if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// Only success notifies the game, with a hint and a ShareSuccess event; fail and cancel are
    /// printed without a hint.
    /// </summary>
    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("share successfully - share result :");
            print(MiniJSON.jsonEncode(result));

            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "shareSuccess");
            GlobalEvent.DispatchEvent(EventEnum.ShareSuccess);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    void OnGetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        content += "OnGetFriendsResultHandler";
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            print(MiniJSON.jsonEncode(result));
            content = content + "OnGetFriendsResultHandler: " + MiniJSON.jsonEncode(result);
            // If "users" is missing or not a list, or an entry lacks a field, the loop throws and
            // the error is logged; nothing is published.
            List<object> users = result["users"] as List<object>;
            List<CharacterDataItem> userList = new List<CharacterDataItem>();
            try {
                for (int i = 0; i < users.Count; i++) {
                    CharacterDataItem data = new CharacterDataItem();
                    Hashtable t = users[i] as Hashtable;
                    // Each entry's id, name and profile_image_url become ID, nickName and headIcon
                    // as strings.
                    data.ID = t["id"].ToString();
                    data.nickName = t["name"].ToString();
                    data.headIcon = t["profile_image_url"].ToString();
                    userList.Add(data);
                }
                // Publishes the whole list on every successful result; each page replaces the
                // previous one.
                AddFriendsData.GetFriendsList = userList;
            }catch (Exception e) {
                Debug.LogError(e);
            }
        }

        if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            content += "fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"];
        }
        else if (state == ResponseState.Cancel)
        {
            content += "cancel !";
            print("cancel !");
        }
    }

    /// <summary>
    /// Only logs the outcome of a follow request.
    /// </summary>
    void OnFollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }

        if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

}


/// <summary>
/// Holds separate key lists for Android and iPhone; GetPlatformKeyForAuthInfo picks one by
/// Application.platform.
/// </summary>
[Serializable]
public class UnityPlatformKeyForAuthInfo
{
    public List<PlatformKeyForAuthInfo> unityAndroidPlatform = new List<PlatformKeyForAuthInfo>();
    public List<PlatformKeyForAuthInfo> unityIphonePlatform = new List<PlatformKeyForAuthInfo>();

    /// <summary>
    /// Never returns null: an unmatched type or any other runtime platform yields a new instance
    /// with default keys.
    /// </summary>
    public PlatformKeyForAuthInfo GetPlatformKeyForAuthInfo(PlatformType type) {
        if (Application.platform == RuntimePlatform.Android)
        {
            return GetPlatformKeyForAuthInfoFormAndroid(type);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return GetPlatformKeyForAuthInfoFormIphone(type);
        }
        return new PlatformKeyForAuthInfo();
    }

    //从安卓平台获取对应属性的值
    private PlatformKeyForAuthInfo GetPlatformKeyForAuthInfoFormAndroid(PlatformType type) {
        // The first entry whose platformType matches wins, so any duplicates after it are ignored.
        for (int i = 0; i < unityAndroidPlatform.Count;i++)
        {
            if (type == unityAndroidPlatform[i].platformType) {
                return unityAndroidPlatform[i];
            }
        }
        return new PlatformKeyForAuthInfo();
    }

    //从苹果平台获取对应属性的值
    private PlatformKeyForAuthInfo GetPlatformKeyForAuthInfoFormIphone(PlatformType type)
    {
        for (int i = 0; i < unityIphonePlatform.Count; i++)
        {
            if (type == unityIphonePlatform[i].platformType)
            {
                return unityIphonePlatform[i];
            }
        }
        return new PlatformKeyForAuthInfo();
    }
}

/// <summary>
/// Its defaults match the QQ keys Awake sets, so a fallback instance reads userID, userName and
/// userIcon.
/// </summary>
public class PlatformKeyForAuthInfo
{
    public PlatformType platformType = PlatformType.QQ;
    public string ID = "userID";
    public string nickName = "userName";
    public string headIcon = "userIcon";
}
