/*
 * Drives the main mode-selection screen. It shows the player's name, diamonds, head icon and
 * stamina, and routes button presses to the level, endless, PVP, role, store and settings windows.
 * OnAwake looks up the configured level needed to unlock endless mode. OnShowWindow subscribes the
 * display handlers to global events, and OnHideWindow removes the same four. OnShowWindowEnd asks
 * the server for player info, and its reply dispatches UpdatePlayerInfo back into this window.
 * ShowUnlockEndlessMode sets the lock flag, which Button_endlessGameModel reads to either show a
 * hint or open the endless menu.
 */
using DG.Tweening;
using GALMETOR;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowPlayModelWindow : UIWindowBase
{
    public Button button_endlessMode;
    public Image button_endlessMode_icon;
    public Image button_endlessMode_lock;
    public Text diamondText;
    public Text nameText;
    public Image headIconImage;
    public GameObject headObj;

    /// <summary>
    /// True while endless mode is locked. Only ShowUnlockEndlessMode sets it, and
    /// Button_endlessGameModel reads it.
    /// </summary>
    bool isButton_endlessMode_Lock;

    /// <summary>
    /// Effect child found under the endless button. It stays inactive except while
    /// UnlockEndlessModeAnim plays.
    /// </summary>
    GameObject fx_sjs11;

    /// <summary>
    /// Config row keyed "unlockEndlessModelNeedPassLevel". Its value is the level ID compared
    /// against the player's top unlocked level.
    /// </summary>
    GameValueConfig conf;

    public Text StaminaValue;
    public Text staminaTimer;

    protected override void OnAwake()
    {
        GameLogicManager.instance.MainMenuMusic();
        // Looks the effect up by name under the endless button and hides it, so it only appears
        // during the unlock animation.
        fx_sjs11 = GetInstanceObject.GetInstance(button_endlessMode.gameObject, "fx_sjs11");
        fx_sjs11.SetActive(false);

        List<GameValueConfig> configList = ConfigDataManager.GetConfig<GameValueConfig>();
        conf = Utils.GetItemFromFieldValue<GameValueConfig>(configList, "key", "unlockEndlessModelNeedPassLevel");

    }
    public override void Initialize()
    {
        UpdatePlayerInfo();
        //更新角色头像，根据本地存储的索引
        SetPlayerIcon();
        // Seeds the stamina text from stored data; later changes arrive through the
        // UpdatePlayerStamina event.
        UpdatePlayerStamina(UserData.Stamina);
    }
    protected override void OnShowWindow()
    {
        // Runs on every show, so the lock state reflects any levels passed since the window was
        // last visible.
        ShowUnlockEndlessMode();
        //体力
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
        //下一个体力回复
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
        //玩家信息
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
        //关
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerLevelData, ShowUnlockEndlessMode);
    }
    /// <summary>
    /// 显示打开， 开始网络连接
    /// </summary>
    protected override void OnShowWindowEnd()
    {
        // The callback refreshes name and diamonds through the event subscribed in OnShowWindow,
        // so this must run after the subscription.
        LoginMessageNet net = NetworkManager.Instance.GetMessageController<LoginMessageNet>();
        //更新玩家信息
        net.GetPlayerInfo(() =>
        {
            GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
        });
    }
    protected override void OnHideWindow()
    {
        // Each removal pairs with an AddEvent in OnShowWindow with the same handler, so handlers
        // are not registered twice across repeated show/hide cycles.
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerLevelData, ShowUnlockEndlessMode);
    }
    /// <summary>
    /// 体力商店
    /// </summary>
    public void Button_Stamina()
    {
        AudioManager.Instance.PlaySFX("button");
        // The store opens only when the network check passes; otherwise the click just plays the
        // sound.
        if (GameLogicManager.NetWorkStateCheck())
        {
            UIManager.Instance.OpenWindow<StaminaStoreWindow>();
        }
       
    }
    /// <summary>
    /// 更新玩家体力
    /// </summary>
    void UpdatePlayerStamina(params object[] pars)
    {
        // Expects the stamina count as the first event argument.
        StaminaValue.text = pars[0].ToString();

        // When the check passes, the countdown text is blanked by passing an empty string.
        if(MonoSingleton<StaminaChangeController>.Instance.CheckGreaterMaxStaminaNumber())
        {
            UpdatePlayerStaminaRecoverTimer("");
        }
    }
    /// <summary>
    /// 更新玩家体力回复的计时器
    /// </summary>
    /// <param name="pars"></param>
    void UpdatePlayerStaminaRecoverTimer(params object[] pars)
    {
        // Expects the already formatted countdown as the first argument and shows it unchanged.
        staminaTimer.text = pars[0].ToString();
    }
    /// <summary>
    /// 更新玩家信息 (目前主要是需要显示钻石数量)
    /// </summary>
    void UpdatePlayerInfo(params object[] objs)
    {
        nameText.text = UserData.nickName;
        diamondText.text = UserData.DiamondNumber.ToString();
    }
    /// <summary>
    /// 设置头像
    /// </summary>
    public void SetPlayerIcon()
    {
        // -1 means no head icon has been chosen, and the prefab's default image stays in place.
        int playerIconIndex = PlayerPrefs.GetInt("HeadIconUse",-1);

        if(playerIconIndex != -1)
        {
            var headConf = ConfigDataManager.GetConfig<PlayerHeadIconConfig>();
            // The stored index is matched against the config "id" field as a string.
            PlayerHeadIconConfig conf = Utils.GetItemFromFieldValue<PlayerHeadIconConfig>(headConf, "id", playerIconIndex.ToString());
            ResourcesManager.Instance.LoadResourcesDataAsync(conf.iconPath, (ResourceAssetData data) =>
            {
                // The sprite is built only if the asset loaded; otherwise the existing image is
                // left.
                if (data.MemoryData != null)
                {
                    Texture2D mTexture = data.MemoryData as Texture2D;
                    headIconImage.sprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), new Vector2(0.5f, 0.5f));
                }
            });
        }  
    }
    void ShowUnlockEndlessMode(params object[] objs)
    {
        // Only the TraditionalForest map decides the unlock.
        var level = UserData.playerLevelData.GetUnlockTopLevelData(LevelMapType.TraditionalForest);

        if (level != null)
        {
            // First time the top level equals the required one, the unlock animation plays once
            // and the PlayerPrefs flag stops it from replaying. For example, with a requirement of
            // 10: reaching level 10 animates, a later show of level 10 or 12 goes to the next
            // branch, and level 9 stays locked.
            if (level.levelID == conf.value && PlayerPrefs.GetInt("isShowUnlockEndlessFX", 0) == 0)
            {
                isButton_endlessMode_Lock = false;
                // Set before the coroutine runs, so a reopen during the animation will not start
                // it again.
                PlayerPrefs.SetInt("isShowUnlockEndlessFX", 1);
                StartCoroutine(UnlockEndlessModeAnim());
            }
            else if(level.levelID >= conf.value)
            {
                isButton_endlessMode_Lock = false;
                button_endlessMode_icon.color = Color.white;
                button_endlessMode_lock.gameObject.SetActive(false);
                // Also sets the flag, so a player already past the requirement never sees the
                // animation later.
                PlayerPrefs.SetInt("isShowUnlockEndlessFX", 1);
            }
            else
            {
                isButton_endlessMode_Lock = true;
                // Dims the icon with an equal-channel grey while locked.
                button_endlessMode_icon.color = new Color(0.3372549f, 0.3372549f, 0.3372549f, 1f);
                button_endlessMode_lock.gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("lv is null");
        }
    }

    IEnumerator UnlockEndlessModeAnim()
    {
        // Timeline: the effect shows, after 0.5 s the icon tweens to white over 0.35 s, after
        // another 0.3 s the lock disappears, and after 1 s the effect hides. The whole sequence
        // takes about 1.8 s.
        fx_sjs11.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        button_endlessMode_icon.DOColor(Color.white,0.35f);
        yield return new WaitForSeconds(0.3f);
        button_endlessMode_lock.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        fx_sjs11.SetActive(false);
    }
    public void Button_headIcon()
    {
        DCEvent.onEvent("角色按钮点击");
        SDKManager.Instance.LogEvent("角色按钮点击");
        SDKManager.ButtonClickEvt("角色按钮点击", "Button_roleChange");

        AudioManager.Instance.PlaySFX("button");

        Debug.Log("Button_headIcon");
        UIManager.Instance.OpenWindow<PlayerHeadIconWindow>();
    }

    public void Button_levelGameModel()
    {
        DCEvent.onEvent("关卡模式按钮点击");
        SDKManager.Instance.LogEvent("关卡模式按钮点击");
        SDKManager.ButtonClickEvt("关卡模式按钮点击", "Button_levelGameModel");

        AudioManager.Instance.PlaySFX("button");
        // The window is hidden first. The level choice window opens from the fade callback, when
        // the screen is covered.
        UIManager.Instance.HideWindow(this, null, false);
        CameraFade.Instance.FadeInToOut(0.4f, 0.45f, 0.5f, () =>
        {
            UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
        });
    }

    public void Button_endlessGameModel()
    {
        DCEvent.onEvent("无尽模式按钮点击");
        SDKManager.Instance.LogEvent("无尽模式按钮点击");
        SDKManager.ButtonClickEvt("无尽模式按钮点击", "Button_endlessGameModel");

        AudioManager.Instance.PlaySFX("button");

        // When locked, the hint receives the required level as its argument.
        if (isButton_endlessMode_Lock)//未解锁
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "pleasePassLevel", conf.value);
        }
        else
        {
            // The endless menu opens only after this window has finished hiding.
            UIManager.Instance.HideWindow(this, () =>
            {
                UIManager.Instance.OpenWindow<MainMenuWindow>();
            });       
        }
    }

    public void Button_option()
    {
        AudioManager.Instance.PlaySFX("button");
        UIManager.Instance.OpenWindow<SettingWindow>();
    }
    /// <summary>
    /// 换角色
    /// </summary>
    public void Button_roleChange()
    {
        AudioManager.Instance.PlaySFX("button");
        UIManager.Instance.HideWindow(this);
        CameraFade.Instance.FadeInToOut(0.3f, 0.45f, 0.3f, () =>
        {
            UIManager.Instance.OpenWindow<RoleChangeWindow>();
        });
    }
    /// <summary>
    /// PVP
    /// </summary>
    public void Button_PVP()
    {
        DCEvent.onEvent("PVP模式按钮点击");
        SDKManager.Instance.LogEvent("PVP模式按钮点击");
        SDKManager.ButtonClickEvt("PVP模式按钮点击", "Button_PVP");

        AudioManager.Instance.PlaySFX("button");
        if (GameLogicManager.NetWorkStateCheck())
        {
            // PVP destroys this window rather than hiding it, then opens matchmaking in the
            // callback.
            UIManager.Instance.DestroyWindow(this, () =>
            {
                UIManager.Instance.OpenWindow<PVPMatchWindow>();
            });
        }
    }
    /// <summary>
    /// 钻石商店
    /// </summary>
    public void Button_DiamondShop()
    {
        AudioManager.Instance.PlaySFX("button");
        DiamondStoreWindow.OpenDiamondStore();
    }
    //离开游戏， 点击back退出
    public override void Button_Exit()
    {

        // The back key quits the application only when this is the one window currently shown;
        // otherwise it does nothing.
        if (UIManager.Instance.GetAllShowWindowInCache().Length == 1)
        {
            Debug.Log(" Application.Quit");
            Application.Quit();
        }
    }
    /// <summary>
    /// 看广告 按钮
    /// </summary>
    public Text playAD_text;
    public void Button_playAD()
    {
        AudioManager.Instance.PlaySFX("button");
        if (GameLogicManager.NetWorkStateCheck())
        {
            ADManager.PlayAD();
        }
    }
    protected override void OnUpdate()
    {
        // Polled every frame. While the ad cooldown runs, the remaining seconds are formatted as a
        // countdown; otherwise "free" is shown.
        if(ADManager.isCooding)
        {
            playAD_text.text = Utils.GetTimeFormat((int)ADManager.timer.LeftCountTime, "00:00");
        }
        else
        {
            playAD_text.text = "free";
        }
    }
    

}
