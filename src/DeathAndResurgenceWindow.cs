/*
 * Implements the window shown when the player dies, offering a revival paid in diamonds or a
 * replay. OnAwake reads four GameValueConfig entries by key, and Initialize uses them with the
 * game mode and GameData.resurgenceTimesInGame to set the revival cost and the buttons shown.
 * OnShowWindow and OnHideWindow add and remove the same three global event handlers, which keep
 * the diamond, stamina and timer texts current. Button_resurgence raises the revival count,
 * resumes play through GameLogicManager and reports the cost to the server. Button_replay restarts
 * the game, and Button_Exit leads to the settlement window or back to level choice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeathAndResurgenceWindow : UIWindowBase
{
    //复活按钮上的复活需要的钻石数值
    public Text resurgenceCostDiamondText;
    //拥有的钻石值
    public Text showDiamondNumberText;
    //复活按钮
    public GameObject bt_resurgenceObj;
    //重新玩按钮
    public GameObject bt_replayObj;
    public Text StaminaValue;
    public Text staminaTimer;

    /// <summary>
    /// These four configs are set only in OnAwake and read in Initialize, so OnAwake must run
    /// first.
    /// </summary>
    GameValueConfig endlessResurgenceTimesConf;     //无尽模式复活次数限制
    GameValueConfig endlessResurgenceDiamondRiseConf;   //无尽模式复活钻石提升
    GameValueConfig levelResurgenceTimesConf;      //关卡模式复活次数限制
    GameValueConfig firstResurreceDiamondConf;      //默认复活钻石

    //本次复活需要的钻石数值
    int reDiamondNum;

    /// <summary>
    /// Each lookup matches the config whose "key" field equals the given string.
    /// </summary>
    protected override void OnAwake()
    {
        List<GameValueConfig> resultList = ConfigDataManager.GetConfig<GameValueConfig>();

        endlessResurgenceTimesConf = GALMETOR.Utils.GetItemFromFieldValue<GameValueConfig>(resultList, "key", "endlessResurgenceTimes");
        endlessResurgenceDiamondRiseConf = GALMETOR.Utils.GetItemFromFieldValue<GameValueConfig>(resultList, "key", "endlessResurgenceDiamondRise");
        levelResurgenceTimesConf = GALMETOR.Utils.GetItemFromFieldValue<GameValueConfig>(resultList, "key", "levelResurgenceTimes");
        firstResurreceDiamondConf = GALMETOR.Utils.GetItemFromFieldValue<GameValueConfig>(resultList, "key", "firstResurreceDiamond");
    }

    public override void Initialize()
    {
        //提示复活的次数限制需要读取
        int resurgenceLimit = 0;
        //按钮上显示的钻石数值
        reDiamondNum = firstResurreceDiamondConf.value;

        // In any mode other than mission or endless, resurgenceLimit stays 0, so the revive button
        // is hidden.
        if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
        {
            resurgenceLimit = levelResurgenceTimesConf.value;
        }
        else if (GameLogicManager.instance.currentGameModel == GameModel.endlessModel)
        {
            resurgenceLimit = endlessResurgenceTimesConf.value;
            // The first endless revival costs the base value; after that the cost is base ×
            // rise/100 × count, truncated by the int cast, e.g. base 10, rise 150, two earlier
            // revivals: 10 × 1.5 × 2 = 30.
            if (GameData.resurgenceTimesInGame > 0)
            {
                //无尽模式复活钻石计算
                reDiamondNum = (int)(reDiamondNum * (endlessResurgenceDiamondRiseConf.value / 100f) * GameData.resurgenceTimesInGame);
            }
        }

        //判断显示复活/重新玩 按钮
        if (GameData.resurgenceTimesInGame >= resurgenceLimit || GameData.isTimeOut)
        {
            // Revive is hidden once the count reaches the limit or the level timed out; replay is
            // shown in both branches.
            bt_resurgenceObj.SetActive(false);
            bt_replayObj.SetActive(true);
        }
        else
        {
            bt_resurgenceObj.SetActive(true);
            bt_replayObj.SetActive(true);
        }

        //设置显示复活需要多少钻石
        resurgenceCostDiamondText.text = "X" + reDiamondNum;
        //更新钻石显示
        UpdatePlayerInfo();
    }

    protected override void OnShowWindow()
    {
        // The same method groups are removed in OnHideWindow, so a hidden window stops updating
        // its texts.
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
    }

    protected override void OnHideWindow()
    {
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
    }


    /// <summary>
    /// Passes UserData.Stamina as pars[0], the value UpdatePlayerStamina writes to its text.
    /// </summary>
    void UpdatePlayerInfo(params object[] objs)
    {
        showDiamondNumberText.text = UserData.DiamondNumber.ToString();   
        UpdatePlayerStamina(UserData.Stamina);
    }

    public void Button_resurgence()
    {
        AudioManager.Instance.PlaySFX("button", -1f, 1f, false);
        Debug.Log("Button_resurgence");
        if (!GameLogicManager.NetWorkStateCheck(true)) {
            Debug.Log("NetWorkStateCheck");
            return;
        }

        // Compares against the cost computed in Initialize, so Initialize must run each time the
        // window is shown.
        if (UserData.DiamondNumber < reDiamondNum)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "noDiamond");
            Debug.Log("noDiamond");
            return;
        }

		Debug.Log("else resurgence ");
        // The count rises before play resumes, so the next death sees a higher cost and moves
        // closer to the limit.
        GameData.resurgenceTimesInGame += 1;

		PlayerbackService.getInstance().addOperationRecord (OperaType.resurgence);
        if (GameLogicManager.instance.currentGameModel == GameModel.endlessModel)
        {
            //打点，无尽模式的复活操作
            SDKManager.ItemChangeEvt("item_outgoing", "精灵石", reDiamondNum, "无尽模式复活");
        }
        else if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
        {
            //打点，关卡模式的复活操作
            SDKManager.ItemChangeEvt("item_outgoing", "精灵石", reDiamondNum, "关卡模式复活");
        }
        UIManager.Instance.OpenWindow<TouchControllUIWindow>();
        GameLogicManager.instance.Resurgence();
        UIManager.Instance.HideWindow(this,()=> { });
        DCEvent.onEvent("无尽模式钻石复活");
		SDKManager.Instance.LogEvent("无尽模式钻石复活", string.Empty);


        //复活保护
        SetTimeout.add(Player.c_protectTime,()=> {
            GameLogicManager.instance.PauseLevelTimer(false);
        },true,true);

        ResurgenceNet resurgenceNet = GALMETOR.NetworkManager.Instance.GetMessageController<ResurgenceNet>();
        // Once the revival message returns, player info is requested again so the local values
        // follow the server.
        resurgenceNet.SendResurgenceMessage(reDiamondNum, () => {
            LoginMessageNet loginMessage = GALMETOR.NetworkManager.Instance.GetMessageController<LoginMessageNet>();
            loginMessage.GetPlayerInfo(null);
            Debug.Log("Button_resurgence Callback");
        });

        // Only in TestModel are diamonds taken off locally and the display refreshed right away.
        if (UserData.TestModel)
        {
            UserData.DiamondNumber -= reDiamondNum;
            GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
        }

    }

    public void Button_replay()
    {
        AudioManager.Instance.PlaySFX("button", -1f, 1f, false);

        if (MonoSingleton<StaminaChangeController>.Instance.HaveStaminaToStartGame() == false)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "nosTamina");
            return;
        }

        // The map is rebuilt before GameStart, the level timer runs only in mission mode, and the
        // touch controls open only when no guide is starting.
        CameraFade.Instance.FadeInToOut(0.3f, 0.1f, 0.3f, () =>
        {
            UIManager.Instance.HideWindow(this, () => {
                MapManager.instance.Init();//生成瓦片地图
                GameLogicManager.instance.GameStart();
                if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
                {
                    GameLogicManager.instance.StartLevelTimer();
                }

                if (GuideService.getInstance().JudgeIsStartGuide() == false)
                {
                    UIManager.Instance.OpenWindow<TouchControllUIWindow>();
                }
            });
        }, null);

        // Logged right away, without waiting for the fade callback.
        SDKManager.LevelStateEvt("level_played", GameData.levelMapModelInfo.mapID.ToString(), 3, 0);

    }

    public override void Button_Exit()
    {
        AudioManager.Instance.PlaySFX("button", -1f, 1f, false);
        UIManager.Instance.HideWindow(this);
        CameraFade.Instance.FadeInToOut(0.3f, 0.1f, 0.3f, () =>
        {
            //这里需要弹出结算界面
            //如果当前游戏模式为无尽，打开结算界面
            if (GameLogicManager.instance.currentGameModel == GameModel.endlessModel)
            {
				PlayerbackService.getInstance().addOperationRecord(OperaType.gameOver);
                UIManager.Instance.OpenWindow<SettleAccountsWindow>();
            }
            else
            {
                // The mode is set back to endless before the main menu opens; levelMapType then
                // chooses which level window to show.
                GameLogicManager.instance.GamePlay();
                GameLogicManager.instance.currentGameModel = GameModel.endlessModel;
                GameLogicManager.instance.backMainMenu();

                //如果当前游戏模式为关卡，弹出关卡选择界面
                if (GameData.levelMapType == LevelMapType.TraditionalForest)
                {
                    UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
                }
                else if (GameData.levelMapType == LevelMapType.HallowmasType)
                {
                    UIManager.Instance.OpenWindow<HallowmasWindow>();
                }
            }
        }, null);


        if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
        {
            SDKManager.LevelStateEvt("level_played", GameData.levelMapModelInfo.mapID.ToString(), 1, 0);
        }
    }

    public void Button_DiamondShop()
    {
        DiamondStoreWindow.OpenDiamondStore();
    }

    public void Button_Stamina()
    {
        // The stamina store needs a network check; the diamond store does not check here.
        if (GameLogicManager.NetWorkStateCheck(true) == false) return;

        UIManager.Instance.OpenWindow<StaminaStoreWindow>();
    }

    void UpdatePlayerStamina(params object[] pars)
    {
        // Needs at least one argument; pars[0] is expected to hold the stamina value.
        StaminaValue.text = pars[0].ToString();

        if (MonoSingleton<StaminaChangeController>.Instance.CheckGreaterMaxStaminaNumber())
        {
            // When CheckGreaterMaxStaminaNumber returns true, the recovery timer text is set to an
            // empty string.
            UpdatePlayerStaminaRecoverTimer(string.Empty);
        }

    }

    void UpdatePlayerStaminaRecoverTimer(params object[] pars)
    {
        staminaTimer.text = pars[0].ToString();
    }
}
