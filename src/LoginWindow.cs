/*
 * Login window that adds a LoginSucess handler when shown and removes it when hidden, runs the
 * handler at once when login has already succeeded, and starts the main menu music once the window
 * is shown. OffLineLogin sets the offline state and then runs the same handler.
 */
using UnityEngine;
using UnityEngine.UI;
using SUIFW;
using GALMETOR;
using GALMETOR.Framework;
using SDK;
using SDKErrorCode;

public class LoginWindow : UIWindowBase
{
    public Button button_QQ;
    public Button button_Wechat;
    public Button button_Facebook;
    public Button button_Twitter;
    public Button button_XiaoMi;

    public Button button_GameCenter;
    public Button button_YK;

    public UIButtonSwitchSprite uiButtonSwitchSprite;//换皮

    public bool showMoreInIOS = true;

    [HideInInspector]
    public bool isAutoLogin = true;

    public override void Initialize()
    {
    }

    protected override void OnShowWindow()
    {
        GlobalEvent.AddEvent(EventEnum.LoginSucess, LoginSucess);

        if (UserData.IsLoginSucess)
        {
            LoginSucess();
        }
    }

    protected override void OnShowWindowEnd()
    {
        //音乐播放
        GameLogicManager.instance.MainMenuMusic();
    }

    //离线登录
    private void OffLineLogin()
    {
        LoginController.SetOffLineState();
        LoginSucess();
    }

    protected override void OnHideWindow()
    {
        GlobalEvent.RemoveEvent(EventEnum.LoginSucess, LoginSucess);
    }

    private void LoginSucess(params object[] pars)
    {
    }

}
