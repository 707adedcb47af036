/*
 * Starts the app. Awake loads localisation, config and saved user values and initialises
 * controllers and SDKs. Start builds the map, connects to the server, and puts GameLogicManager
 * into its first idle state, relying on that manager's Awake having set its instance. The
 * remaining handlers lower the frame rate while paused, report and disconnect on quit, and show
 * sample notice and unlock windows on debug keys.
 */
using UnityEngine;
using System.Collections.Generic;
using GALMETOR;

public class GameManager : MonoBehaviour {
    void Awake() {
        Debug.Log("Application.persistentDataPath  :" + Application.persistentDataPath);
        UILangLocalManager.Initialize(Application.systemLanguage);
        GameObject mapManagerInstance = GetInstanceObject.GetInstance("mapManager");
        List<GameValueConfig> gameValue = ConfigDataManager.GetConfig<GameValueConfig>();
        // Test mode is on when the config entry with key "testModel" has value 1. Only then is the
        // diamond count loaded from PlayerPrefs, while the high score is always loaded.
        UserData.TestModel = Utils.GetItemFromFieldValue(gameValue, "key", "testModel").value == 1;//测试模式
        Debug.Log(" UserData.testModel : " + UserData.TestModel);
        if (UserData.TestModel) {
            UserData.DiamondNumber = PlayerPrefs.GetInt("DiamondNumber", 0);
        }
        UserData.HighScore = PlayerPrefs.GetInt("HighScore", 0);
        UserData.playerLevelData.LoadPlayerLevelDataFromLocal();

        Singleton<ItemUnLockController>.Instance.Initialize();
        Singleton<PlayerPartUnlockDataController>.Instance.Initialize();
        LoginController.Initialize();
        IABPayManager.Init();
        SDKLoginController.Login();
        BuglySDK.Init();
    }

    void Start() {

        MapManager.instance.LoadPrefab();
        MapManager.instance.Init();
        // The server endpoint is chosen by the "IPEndPortType" setting.
        GALMETOR.NetworkManager.Instance.Initialize((IPEndPortType)Singleton<SettingConfigController>.Instance.GetData("IPEndPortType").GetValue());

        GameLogicManager.instance.UIWindowToInit();
        GameLogicManager.instance.Initialize();
        // Setting this stops GameLogicManager.Update from showing the connection-failure hint.
        GameLogicManager.instance.isShowNetworkDialog = true;
        Debug.Log("设备语言：" + Application.systemLanguage);

        ControlModelChooseWindow.CheckIsOpenControlModelChooseWindow();
        GoIntoUIEffectShow.Instance.Initialize();
        MonoSingleton<StaminaChangeController>.Instance.Initialize();
        HeartbeatMessageController.Instance.StartRun();     // 启动维持心跳

        // 添加获取钻石推送
        GALMETOR.NetworkManager.Instance.GetMessageController<DiamondRewardsReceiveNet>();
        // 玩家排名变化推送
        GALMETOR.NetworkManager.Instance.GetMessageController<RankingChangeNoticeReceiveNet>();
        // 玩家对战结算
        GALMETOR.NetworkManager.Instance.GetMessageController<PVPSettleAccountsRecevieNet>();

        
    }

    void OnApplicationPause(bool isPause) {
        // Drops to 1 frame per second while the app is paused and goes back to 50 when it resumes.
        if (isPause) {
            Application.targetFrameRate = 1;
        }else {
            Application.targetFrameRate = 50;
        }
        Debug.Log("OnApplicationPause : " + isPause);

    }

    void OnApplicationQuit() {

        // Quitting during a mission reports level_played with 2 if the round is still running and
        // 3 otherwise.
        if(GameLogicManager.instance.currentGameModel ==  GameModel.missionModel) {
            if(GameLogicManager.instance.isStart) {
                SDKManager.LevelStateEvt("level_played",GameData.levelMapModelInfo.mapID.ToString(), 2, 0);
            } else {
                SDKManager.LevelStateEvt("level_played", GameData.levelMapModelInfo.mapID.ToString(), 3, 0);
            }
        }
        SDKManager.AppStateEvt("playtime_end");

        LoginController.Logout();//退出登录
        HeartbeatMessageController.Instance.Stop();
        GALMETOR.NetworkManager.Instance.CloseConnect();
        DCAgent.onKillProcessOrExit();
    }

    void Update() {

        // 测试排行榜通知弹窗
        if (Input.GetKeyDown(KeyCode.P)) {
            RankingChangeNoticeData notice = new RankingChangeNoticeData();
            notice.noticeType = 1;
            notice.playerNickName = "测试君";
            notice.ID = "9090980";
            notice.isBeatMe = UserData.ID == "111111111111" ? true : false;
            notice.rank = 1000;
            notice.Score = 50050;
            notice.missionType = (int)LevelMapType.NormalType;
            notice.missionID = 3;
            notice.time = 2000;
            RankingChangeNoticeWindow.StartShowNotice(notice);
        }

        // 测试排行榜通知弹窗
        if (Input.GetKeyDown(KeyCode.L)) {
            RankingChangeNoticeData notice = new RankingChangeNoticeData();
            notice.noticeType = 1;
            notice.playerNickName = "测试君";
            notice.ID = "9090980";
            notice.isBeatMe = true;
            notice.rank = 1000;
            notice.Score = 50050;
            notice.missionType = (int)LevelMapType.NormalType;
            notice.missionID = 3;
            notice.time = 2000;
            RankingChangeNoticeWindow.StartShowNotice(notice);
        }

        // 测试解锁弹窗
        if (Input.GetKeyDown(KeyCode.K)) {
            UnlockCondition con = new UnlockCondition();
            con.id = 3;
            con.playerPartType = PlayerPartType.TrailEffect;
            UIManager.Instance.OpenWindow<UnlockItemTipWindow>((win) => {
                ((UnlockItemTipWindow)win).Initialize(con);
            });
        }

    }
}
