/*
 * Runs one round of play: it holds the player and monster, starts each game mode, advances time,
 * score and distance each frame, detects death, and replays recorded runs. GameStart is the entry
 * point. It clears prop and mad-run flags, swaps in the recorded character for playback modes,
 * calls Initialize and ResetGameDataAndTime, and then branches on currentGameModel. Update does no
 * game work until isStart is true; GameStart, ResetGameDataAndTime and Resurgence set it, and
 * PlayerDie and backMainMenu clear it. Round totals live in GameData and UserData fields shared
 * with other code. Events raised on other threads are queued and then dispatched from Update on
 * the main thread.
 */
using UnityEngine;
using System.Collections.Generic;
using GALMETOR;

public class GameLogicManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the component that woke last. Other classes and the level timer's callback
    /// reach this manager through it.
    /// </summary>
    public static GameLogicManager instance = null;
    [HideInInspector]
    public Player player;
    [HideInInspector]
    public Monster monster;

    /// <summary>
    /// The furthest x the player has reached this round. calcDistance only ever raises it,
    /// ResetGameDataAndTime puts it back to 0, and calcScore reads it.
    /// </summary>
    float currentPlayerPos = 0;
    public bool isStart = false;
    public GameModel currentGameModel;

    public float currentTime;
    /// <summary>
    /// IntoEndPoint sets this on its first call so that later calls do nothing, and
    /// ResetGameDataAndTime clears it for the next round.
    /// </summary>
    public bool isFinishMission = false;        //挖掘过程中是否结束标志位
    /// <summary>
    /// Mission countdown created by StartLevelTimer. IntoEndPoint reads its LeftCountTime to score
    /// the level, and it may be null outside missions.
    /// </summary>
    [HideInInspector]
    public TimerRunStript levelTimer;

    /// <summary>
    /// Once true, Update stops checking for a failed connection, so the failure hint is shown at
    /// most once. GameManager.Start also sets it.
    /// </summary>
    [HideInInspector]
    public bool isShowNetworkDialog = false;

    /// <summary>
    /// aheadSync looks this many seconds past currentTime for the next recorded state to steer
    /// toward.
    /// </summary>
    private float aheadSyncTime = 0.15f;        //玩家同步动作的距离
    private OperationRecord or;
    /// <summary>
    /// Seconds between currentTime and aheadOR's time at the moment aheadOR was picked. aheadSync
    /// divides by it to get interpolation progress.
    /// </summary>
    private float aheadTimeSpace;
    private OperationRecord aheadOR;
    /// <summary>
    /// Player local position captured when aheadOR changes; it is the start point of the
    /// interpolation toward aheadOR.pos.
    /// </summary>
    private Vector3 oldPos;
    private Vector3 oldSpeed;

    /// <summary>
    /// Looks up the player object for UserData.characterID the first time it is needed. Setting the
    /// field to null makes the next access load whichever character the ID now names, and GameStart
    /// and backMainMenu rely on that after changing the ID.
    /// </summary>
    public Player Player {
        get {
            if (player == null) {
                player = MultiplayerObjectManager.GetPlayerObject(UserData.characterID, true).GetComponentInChildren<Player>();
            }
            return player;
        }
        set {
            player = value;
        }
    }

    //线程之间消息传递
    List<TheadEvent> eventList = new List<TheadEvent>();

    /// <summary>
    /// Registers handlers for three global events and reads the saved character ID before anything
    /// asks Player for an object.
    /// </summary>
    void Awake() {
        Debug.Log("GameLogicManager Awake");
        instance = this;
        GlobalEvent.AddEvent(EventEnum.ShowLoadingDialog, ShowLoadingDialog);
        GlobalEvent.AddEvent(EventEnum.ShowSmallHintDialog, ShowSmallHintDialog);
        GlobalEvent.AddEvent(EventEnum.ShareSuccess, OnShareSuccess);
        UserData.characterID = MultiplayerObjectManager.GetSavePlayerID();
    }

    public void UIWindowToInit() {
        UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
    }

    /// <summary>
    /// Puts the player's parent at a fixed start point (600, 690), then activates and resets the
    /// player. The monster is created only on the first call but reset on every call.
    /// </summary>
    public void Initialize() {
        Player.transform.parent.position = new Vector3(600, 690, 0);
        Player.gameObject.SetActive(true);
        Player.reset();

        if (monster == null) {
            GameObject monsterInstance = GetInstanceObject.GetInstance("monster");
            monster = monsterInstance.GetComponent<Monster>();
            monster.Initialize();
        }
        monster.reset(true);
    }

    /// <summary>
    /// Order matters here: the character swap comes before Initialize so the right player is
    /// positioned, and the data reset comes before the mode switch.
    /// </summary>
    public void GameStart() {
        isStart = true;
        GlobalEvent.DispatchEvent(EventEnum.ShowMonstorTips, false);
        GlobalEvent.DispatchEvent(EventEnum.MoreCoinEnd);
        GlobalEvent.DispatchEvent(EventEnum.MagnetEnd);

        GameData.MadRunEnergy = 0.0f;
        GameData.IsMadRun = false;
        PropMoreCoin.isMoreCoin = false;
        PropMagnet.s_isMagnet = false;
        MainMenuMusic();


        // Playback modes destroy the current character and clear the field. The playback service's
        // character ID then makes Player load the recorded character.
        if (currentGameModel == GameModel.playRecord_endless || currentGameModel == GameModel.playRecord_mission) {
            MultiplayerObjectManager.DestoryPlayer(UserData.characterID);
            player = null;
            UserData.characterID = PlayerbackService.getInstance().characterID;
            Player.reset();
        }

        Initialize();

        // Puts timeScale back to 1 in case the previous round ended while paused.
        GamePlay();

        Player.gameObject.SetActive(true);

        // Must run before the switch: ResetGameDataAndTime clears isCaculateFirst3Star, and
        // startMissionModel may set it again.
        ResetGameDataAndTime();
        // Any other mode value gets no mode-specific start.
        switch (currentGameModel) {
            case GameModel.endlessModel:
                startEndLessModel();
                break;
            case GameModel.missionModel:
                startMissionModel();
                break;
            case GameModel.playRecord_endless:
                startPlayRecord_endless();
                break;
            case GameModel.playRecord_mission:
                startPlayRecord_mission();
                break;
            case GameModel.PVPModel:
                StartPVPModel();
                break;
        }

        cameraServer.InitCameraSkewing();
        cameraServer.instance.ToLowGameCameraSize();
        GlobalEvent.DispatchEvent(EventEnum.GameStart, currentGameModel);
        AnimPlayObjectController.KillAll();

    }

    /// <summary>
    /// 重置游戏内数据
    /// </summary>
    public void ResetGameDataAndTime() {
        // currentTime set to 0 below is also the clock that playback records are matched against.
        isStart = true;
        isFinishMission = false;
        GameData.GetCoinNum = 0;
        GameData.GetDiamondNum = 0;
        GameData.HighScore = 0;
        GameData.MadRunAward = 0;
        GameData.TimeCost = 0;
        GameData.unlockItem = null;
        GameData.levalShowUnlockFXData = null;
        GameData.isTimeOut = false;
        GameData.resurgenceTimesInGame = 0;
        GameData.isCaculateFirst3Star = false;

        currentTime = 0;
        currentPlayerPos = 0;
    }

    public void StartPVPModel() {
        Player.reset();
        monster.reset(true);
        DCEvent.onEvent("StartPVPModel 开始PVP模式");
        SDKManager.Instance.LogEvent("开始PVP模式", string.Empty);
        MonoSingleton<StaminaChangeController>.Instance.GameStartCostStamina();
        MapManager.instance.gameStart();
        Debug.Log("StartPVPModel");
    }

    /// <summary>
    /// Besides resetting the actors, this costs stamina and starts recording operations so the run
    /// can be replayed later.
    /// </summary>
    public void startEndLessModel() {
        Player.reset();
        monster.reset(true);
        MonoSingleton<StaminaChangeController>.Instance.GameStartCostStamina();
        DCEvent.onEvent("start_endlessGame 开始无尽模式");
        SDKManager.Instance.LogEvent("开始无尽模式", string.Empty);
        SDKManager.Instance.LogEvent("endless_start", string.Empty);
        PlayerbackService.getInstance().startRecord();
        MapManager.instance.gameStart();
        Debug.Log("startEndLessModel");
    }

    public void startMissionModel() {
        GameData.dataEyeLastDie = false;
        // Finds the saved result for this map among the current map type's levels. If no record
        // exists, the first-three-star flag stays false.
        LevelData levelData = UserData.playerLevelData.GetLevelDataFromLists(UserData.playerLevelData.playerlevelMes[GameData.levelMapType], GameData.levelMapModelInfo.mapID);
        if (levelData != null) {
            if (levelData.getStarNum < 3) {
                GameData.isCaculateFirst3Star = true;
            }
        }


        DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 开始关卡模式");
        SDKManager.LevelStateEvt("level_started", GameData.levelMapModelInfo.mapID.ToString(), 0, 0);
        SDKManager.Instance.LogEvent("开始关卡模式", GameData.levelMapModelInfo.mapID.ToString());
        PlayerbackService.getInstance().startRecord();
        MonoSingleton<StaminaChangeController>.Instance.GameStartCostStamina();
        // The map is built for this level before gameStart, and the player is then placed at that
        // map's mission start point.
        MapManager.instance.Init(GameData.levelMapModelInfo.mapID);
        MapManager.instance.gameStart();
        Player.reset(MapManager.instance.getMissionStartPos());
        monster.reset(false);
        GuideService.getInstance().Init();
    }

    public void startPlayRecord_endless() {
        // The player was already reset in GameStart, so only the monster and the map are prepared
        // here before playback starts.
        monster.reset(true);
        MapManager.instance.Init();
        MapManager.instance.gameStart();
        DCEvent.onEvent("start_PlayRecord 开始观看回放");
        SDKManager.Instance.LogEvent("开始观看回放", string.Empty);
        PlayerbackService.getInstance().startPlayRecord();
    }

    public void startPlayRecord_mission() {
        DCEvent.onEvent("start_PlayRecord 开始观看回放");
        SDKManager.Instance.LogEvent("开始观看回放", string.Empty);
        // The map is initialised with 0 here instead of the level's mapID.
        MapManager.instance.Init(0);
        MapManager.instance.gameStart();
        Player.reset(MapManager.instance.getMissionStartPos());
        monster.reset(false);
        PlayerbackService.getInstance().startPlayRecord();
    }

    /// <summary>
    /// Does the reverse of the playback swap: it destroys the current character, restores the saved
    /// character ID, and lets Player load it again before Initialize.
    /// </summary>
    public void backMainMenu() {
        MainMenuMusic();

        isStart = false;
        AnimPlayObjectController.KillAll();
        MultiplayerObjectManager.DestoryPlayer(UserData.characterID);

        player = null;
        UserData.characterID = MultiplayerObjectManager.GetSavePlayerID();
        Player.reset();
        Initialize();
        MapManager.instance.Init();
        GlobalEvent.DispatchEvent(EventEnum.backToMainMenu);
        GlobalEvent.DispatchEvent(EventEnum.ShowMonstorTips, false);
        GlobalEvent.DispatchEvent(EventEnum.MoreCoinEnd);
        GlobalEvent.DispatchEvent(EventEnum.MagnetEnd);

        PropMoreCoin.isMoreCoin = false;
        PropMagnet.s_isMagnet = false;

        cameraServer.instance.ToLowGameCameraSize();
    }

    public void GamePlay() {
        Time.timeScale = 1;
    }

    public void GamePause() {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Stops per-frame updates by clearing isStart. In the three live-play modes it hides the touch
    /// controls, and in missions it also pauses the level timer.
    /// </summary>
    public void PlayerDie() {
        Debug.Log("PlayerDie");
        GameData.dataEyeLastDie = true;
        isStart = false;
        //玩家死亡
        AudioManager.Instance.PlayMusic("deathWait", true, true);
        if (currentGameModel == GameModel.endlessModel
            || currentGameModel == GameModel.missionModel
            || currentGameModel == GameModel.PVPModel) {
            UIManager.Instance.HideWindow(typeof(TouchControllUIWindow).Name);
        }

        if (currentGameModel == GameModel.missionModel) {

            TouchControllUIWindow temWin = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
            if (temWin != null) {
                temWin.Anrecord(2);
            }
            GameData.isCheckHeightResult = true;
            PauseLevelTimer(true);
        }

        // After 1.7 seconds the follow-up UI is chosen from currentGameModel as it is when the
        // timer fires. Playback pauses, PVP shows its settlement window, and every other mode
        // shows the revive window.
        TimerCallBackUtility.SetCallOnceTimer(1.7f, () => {
            if (currentGameModel == GameModel.playRecord_endless || currentGameModel == GameModel.playRecord_mission) {
                TouchControllUIWindow temWin = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
                temWin.Button_pause(true);
            } else if (currentGameModel == GameModel.PVPModel) {
                UIManager.Instance.OpenWindow<PVPSettleAccountsWindow>();
            } else {
                UIManager.Instance.OpenWindow<DeathAndResurgenceWindow>();
            }
        });
        cameraServer.instance.ToLowGameCameraSize();
        GlobalEvent.DispatchEvent(EventEnum.waitResurgence);
    }

    public void EndlessSettleAccounts() {

        // Keeps the higher of the round score and the stored best, then adds the diamonds earned
        // this round to the balance.
        if (GameData.HighScore > UserData.HighScore) {
            UserData.HighScore = GameData.HighScore;
        }
        UserData.DiamondNumber += GameData.GetDiamondNum;
        DCCoin.gain(UserData.ID, "钻石", GameData.GetDiamondNum, UserData.DiamondNumber);
        SDKManager.Instance.LogEvent("endless_end", string.Empty);
    }

    public void UnlockLevelUseDiamond(int levelID, int costDiamontNum) {
        PlayerLevelDataNet temNet = GALMETOR.NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
        temNet.PlayerUnlockLevel(levelID, costDiamontNum);
        // The local diamond balance is reduced right after the unlock request is sent, without
        // waiting for a reply.
        UserData.DiamondNumber -= costDiamontNum;
        DCCoin.lost(UserData.ID, "钻石", costDiamontNum, UserData.DiamondNumber);
    }

    public void Resurgence() {
        MainMenuMusic();
        // Restarts per-frame updates. In both endless modes, reviving also starts mad run
        // immediately.
        isStart = true;
        if (currentGameModel == GameModel.endlessModel || currentGameModel == GameModel.playRecord_endless) {
            SetMadRun();
        }

        GlobalEvent.DispatchEvent(EventEnum.PlayerResurgence);
    }

    /// <summary>
    /// Runs at most once per round because of isFinishMission. During a guide the level result is
    /// skipped and the guide is ended instead.
    /// </summary>
    public void IntoEndPoint() {
        if (!isFinishMission) {
            isFinishMission = true;
            if (currentGameModel == GameModel.missionModel) {
                if (!GuideService.isGuide) {
                    GameData.levalResultData = new LevelData();
                    GameData.levalResultData.levelID = GameData.levelMapModelInfo.mapID;
                    GameData.levalResultData.isLock = false;
                    GameData.levalResultData.isPass = true;
                    // The star input is the fraction of time left. Example: limit 60 and 24 left
                    // gives 0.4, so GetStarNumber sees 0.6 of the time spent and returns 2.
                    GameData.levalResultData.getStarNum = GetStarNumber(levelTimer.LeftCountTime / GameData.levelMapModelInfo.levelTimeLimit);
                    // Stored in hundredths of a second: with a 60 limit and 24 left, (60 − 24) ×
                    // 100 = 3600.
                    GameData.levalResultData.useTime = (int)((GameData.levelMapModelInfo.levelTimeLimit - levelTimer.LeftCountTime) * 100);
                    Debug.Log("Pass Time: " + GameData.levalResultData.useTime);
                    GameData.isCheckHeightResult = true;

                    UIManager.Instance.HideWindow(typeof(TouchControllUIWindow).Name);
                    // Clearing a level gives back one stamina point.
                    MonoSingleton<StaminaChangeController>.Instance.SetStaminaNum(UserData.Stamina + 1);

                    SetTimeout.add(1.0f, () => {
                        if (GameData.levelMapType == LevelMapType.TraditionalForest) {
                            UIManager.Instance.OpenWindow<LevelPassWindow>();
                        } else if (GameData.levelMapType == LevelMapType.HallowmasType) {
                            UIManager.Instance.OpenWindow<HallowmasLevelPassWindow>();
                        }
                        Singleton<ItemUnLockController>.Instance.LevelPassCondition();
                    });
                } else {
                    GuideService.getInstance().EndGuide();
                }
            } else if (currentGameModel == GameModel.playRecord_mission) {
                TouchControllUIWindow win = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
                if (win) {
                    win.Button_pause(true);
                }

            }
            // The timer is stopped in every mode that reaches the end point, not only missions.
            if (levelTimer != null) {
                levelTimer.StopTimer();
            }
        }
    }

    /// <summary>
    /// On timeout the monster slides in a straight line over 1 second from 1500 to 500 units behind
    /// the player. Only when that move finishes does the revive window open and the player die.
    /// </summary>
    public void missionTimeOut() {
        TouchControllUIWindow win = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
        if (win != null) {
            win.Anrecord(2);
        }

        UIManager.Instance.HideWindow(typeof(TouchControllUIWindow).Name);
        monster.Show();
        AnimSystem.Move(monster.gameObject, player.transform.position - new Vector3(1500, 0, 0), player.transform.position - new Vector3(500, 0, 0), 1.0f, InteType.Linear, false, (objs) => {
            UIManager.Instance.OpenWindow<DeathAndResurgenceWindow>();
            Player.setDie();
        });
        GameData.isCheckHeightResult = true;
        GameData.isTimeOut = true;
    }

    /// <summary>
    /// value is the fraction of the time limit left. Spent time of 0.5 or less gives 3 stars, up to
    /// 0.7 gives 2, below 1 gives 1, and 0 stars when no time was left. Example: value 0.25 means
    /// 0.75 spent, so 1 star.
    /// </summary>
    public int GetStarNumber(float value) {
        float timeSpend = 1f - value;
        if (timeSpend <= 0.5f) {
            return 3;
        } else if (timeSpend > 0.5f && timeSpend <= 0.7f) {
            return 2;
        } else if (timeSpend < 1f) {
            return 1;
        } else {
            return 0;
        }
    }

    public void StartLevelTimer() {
        // Destroys any earlier timer first, so only one countdown runs. The expiry callback goes
        // through instance.
        if (levelTimer != null) {
            levelTimer.DestroyTimer();
            levelTimer = null;
        }
        levelTimer = TimerCallBackUtility.SetCallOnceTimer(GameData.levelMapModelInfo.levelTimeLimit, () => {
            instance.missionTimeOut();
        });
        levelTimer.name = "levelTimer";
    }

    public void StopLevelTime() {
        if (levelTimer != null) {
            levelTimer.DestroyTimer();
            levelTimer = null;
        }
    }

    /// <summary>
    /// Passing false resumes the existing timer through StartTimer. With no timer, nothing happens.
    /// </summary>
    public void PauseLevelTimer(bool pause) {
        if (levelTimer != null) {
            if (pause) {
                levelTimer.PauseTimer();
            } else {
                levelTimer.StartTimer();
            }
        }
    }

    public void Update() {
        //在主线程里派发线程事件
        dispatchTheadEvent();

        if (!isShowNetworkDialog && NetworkManager.Instance.networkState == GALMETOR.NetworkState.FaildToConnect) {
            isShowNetworkDialog = true;
            ShowSmallHintDialog("FaildToConnectServer");
        }

        if (!isStart) return;
        // calcScore runs before calcDistance, so the score uses the distance reached in the
        // previous frame.
        calcTime();
        calcScore();
        calcDistance();

        dieLogic();

        // In playback, the player is first steered toward the upcoming record and then any records
        // that are due are applied.
        if (currentGameModel == GameModel.playRecord_endless || currentGameModel == GameModel.playRecord_mission) {
            aheadSync();
            playerRecord();
        }

        MadRunTimerLogic();

    }

    public void FixedUpdate() {
        if (!isStart) return;


    }

    /// <summary>
    /// Death has two causes. The monster catching the player counts only in endless, PVP and
    /// endless playback. Falling below y = −150 counts in any mode once the player has left its
    /// start state. Each death is also recorded for playback.
    /// </summary>
    void dieLogic() {
        //玩家死亡判断
        if (currentGameModel == GameModel.endlessModel || currentGameModel == GameModel.PVPModel || currentGameModel == GameModel.playRecord_endless) {
            if (monster.isJudgeDie()) {
                Player.setDie();
                //判断是否弹出复活窗口
                PlayerDie();
                PlayerbackService.getInstance().addOperationRecord(OperaType.playerDie);
            }
        }

        //玩家是否活着
        if (!Player.isStartState) {
            if (Player.transform.position.y < -150) {
                //玩家死亡
                Player.setDie();
                //判断是否弹出复活窗口
                PlayerDie();
                PlayerbackService.getInstance().addOperationRecord(OperaType.playerDie);
            }
        }
    }

    /// <summary>
    /// A diamond always counts as one, whatever scoreNumber is. Other pickups taken while the
    /// monster is in BeforeMadRun also add 2 to MadRunAward, which calcScore weighs at 100 each.
    /// </summary>
    public void getCoin(coinType coinType, int scoreNumber) {
        if (coinType == coinType.diamond) {
            GameData.GetDiamondNum++;
        } else if (monster.monsterCurrentState == MonsterState.BeforeMadRun) {
            GameData.MadRunAward += 2;  //收集结算暴走前加倍
            GameData.GetCoinNum += scoreNumber;
        } else {
            GameData.GetCoinNum += scoreNumber;
        }

    }

    /// <summary>
    /// Distance is x divided by 10 and truncated. Example: x = 1234.5 gives 123.
    /// </summary>
    public void calcDistance() {
        if (Player.transform.position.x > currentPlayerPos) {
            currentPlayerPos = Player.transform.position.x;
            GameData.MaxDistance = (int)(currentPlayerPos / 10);
        }
    }

    public void calcScore() {

        //计算分数 距离(M/10) + 金币数量*100
        GameData.HighScore = (int)(currentPlayerPos / 10) + GameData.GetCoinNum * 100 + GameData.MadRunAward * 100 + GameData.GetDiamondNum * 1000;
    }

    public void calcTime() {
        // Time.deltaTime is scaled, so while GamePause holds timeScale at 0 neither clock
        // advances.
        currentTime += Time.deltaTime;
        GameData.TimeCost += Time.deltaTime;
    }

    public void playerRecord() {
        // Keeps taking records from the playback service for the current time until it returns
        // null. Each record first has its velocity restored and then its action replayed on the
        // player.
        while ((or = PlayerbackService.getInstance().loadOneOperationRecord(currentTime)) != null) {

            syncState(or);

            switch (or.operaType) {
                case OperaType.Shoot:
                    Player.Shoot();
                    break;
                case OperaType.Shoot_left:
                    Player.Shoot_left();
                    break;
                case OperaType.Break:
                    Player.Break();
                    break;
                case OperaType.shrink:
                    Player.shrink();
                    break;
                case OperaType.Extend:
                    Player.Extend();
                    break;
                case OperaType.stay:
                    Player.unExtend();
                    break;
                case OperaType.swingLeft:
                    Player.swing(lineForceDir.left);
                    break;
                case OperaType.swingRight:
                    Player.swing(lineForceDir.right);
                    break;
                case OperaType.swingStop:
                    Player.swing(lineForceDir.stop);
                    break;
                case OperaType.resurgence:
                    Player.setResurgence();
                    break;
                case OperaType.gameOver:
                    GameLogicManager.instance.PlayerDie();
                    break;
                case OperaType.playerDie:    //玩家死亡
                    Player.setDie();
                    break;

            }
        }
    }




    private void syncState(OperationRecord or) {
        // Records more than 1 second away from the current clock leave the velocity unchanged.
        if (Mathf.Abs(or.currentTime - currentTime) > 1.0f) {
            return;
        }
        Player.rigidBody2D.velocity = or.speed;  //把速度先恢复了
    }

    private void aheadSync() {
        // When the record found 0.15 s ahead changes, the new record is kept together with its
        // time gap and the player's present position as the start of a new interpolation.
        if (PlayerbackService.getInstance().loadOneOperationRecordBYAhead(currentTime + aheadSyncTime) != aheadOR) {
            aheadOR = PlayerbackService.getInstance().loadOneOperationRecordBYAhead(currentTime + aheadSyncTime);

            if (aheadOR != null) {
                aheadTimeSpace = aheadOR.currentTime - currentTime;
                oldPos = Player.transform.localPosition;
                oldSpeed = Player.rigidBody2D.velocity;
            }

        }

        if (aheadOR != null) {
            // Progress rises from 0 as the clock nears the record's time and is capped at the gap
            // once it passes. Example: a gap of 0.15 with 0.10 remaining gives progress 0.05 and t
            // ≈ 0.33. Past the record's time t is 1 and the player lands on the recorded position.
            float aheadProgress = Mathf.Clamp(aheadTimeSpace - (aheadOR.currentTime - currentTime), 0, aheadTimeSpace);//进度，从0到aheadTimeSpace
            float tempTime = aheadProgress / (aheadTimeSpace);//用来插值的数值，一致从0到1

            if (aheadProgress > 0) {
                Vector3 targetPos = Vector3.Lerp(oldPos, aheadOR.pos, tempTime);
                Vector3 dir = targetPos - Player.transform.localPosition;
                // The velocity is set to the displacement made this frame, and the position is
                // then moved onto the interpolated point.
                Player.rigidBody2D.velocity = dir;
                Player.transform.localPosition = targetPos;
                Player.transform.localEulerAngles = Vector3.Lerp(Player.transform.localEulerAngles, aheadOR.angle, tempTime);
            }
        }
    }

    /// <summary>
    /// 存储当前状态
    /// </summary>
    /// <returns></returns>
    public OperationRecord saveState(OperaType type) {

        // Captures the same velocity, local position and angles that syncState and aheadSync later
        // read back, stamped with the round clock.
        return new OperationRecord() {
            currentTime = currentTime,
            operaType = type,
            speed = Player.rigidBody2D.velocity,
            pos = Player.transform.localPosition,
            angle = Player.transform.localEulerAngles
        };

    }

    /// <summary>
    /// Expects at least one argument: pars[0] is a text key that is localised. An optional pars[1]
    /// is parsed as a bool, and true is used when it is absent.
    /// </summary>
    void ShowLoadingDialog(params object[] pars) {
        UIManager.Instance.OpenWindow<ShowWaringDialogWindow>((win) => {
            ShowWaringDialogWindow temWin = (ShowWaringDialogWindow)win;
            temWin.ShowInTop();
            temWin.Initialize(UILangLocalManager.GetText(pars[0].ToString()), pars.Length > 1 ? bool.Parse(pars[1].ToString()) : true);

        });
    }

    /// <summary>
    /// pars[0] is the text key, and any further arguments are copied out as format values for the
    /// localised text.
    /// </summary>
    void ShowSmallHintDialog(params object[] pars) {
        object[] objs = new object[0];
        if (pars.Length > 1) {
            objs = new object[pars.Length - 1];
            for (int i = 1; i < pars.Length; i++) {
                objs[i - 1] = pars[i];
            }
        }
        UIManager.Instance.OpenWindow<SmallHintWindow>((win) => {
            SmallHintWindow temWin = (SmallHintWindow)win;
            temWin.ShowInTop();
            temWin.Initialize(1.5f, UILangLocalManager.GetText(pars[0].ToString(), objs));
        });
    }

    void OnShareSuccess(params object[] obj) {
        // 分享成功领取钻石
        if (UserData.IsShared == false) {
            UserData.IsShared = true;
            ShareGameNet temNet = NetworkManager.Instance.GetMessageController<ShareGameNet>();
            temNet.ShareComplete((diamodNum) => {
                // 更新个人信息
                if (diamodNum != -1) {
                    LoginMessageNet loginNef = NetworkManager.Instance.GetMessageController<LoginMessageNet>();
                    loginNef.GetPlayerInfo(() => {
                        GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
                    });
                }
            });
        }
    }

    /// <summary>
    /// 接收线程消息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="args"></param>
    public void receviceTheadEvent(System.Enum type, params object[] args) {
        // Wraps the event type and its arguments so that dispatchTheadEvent can replay them on the
        // main thread.
        TheadEvent data;
        data = new TheadEvent();
        data.type = type;
        data.args = args;
        // Calls from other threads share this list with dispatchTheadEvent on the main thread, so
        // both lock it.
        lock (eventList) {
            eventList.Add(data);
        }
    }

    /// <summary>
    /// 在主线程分发子线程中接收到的事件
    /// </summary>
    public void dispatchTheadEvent() {
        // Events go out in arrival order while the lock is held, so other threads wait until the
        // queue is cleared. The loop re-reads Count and C# locks are re-entrant, so an event
        // queued by a handler on the main thread is sent in the same pass.
        lock (eventList) {
            for (int i = 0; i < eventList.Count; i++) {
                GlobalEvent.DispatchEvent(eventList[i].type, eventList[i].args);
            }
            eventList.Clear();
        }
    }

    /// <summary>
    /// 主界面
    /// </summary>
    public void MainMenuMusic() {
        // The Halloween track plays only during a running Hallowmas mission. Otherwise
        // Random.Range(1, 4) on ints picks mainMenu1 to mainMenu3.
        if (currentGameModel == GameModel.missionModel && isStart && GameData.levelMapType == LevelMapType.HallowmasType) {
            AudioManager.Instance.PlayMusic("Light_Sound_Halloween", true, true);
        } else {
            int index = UnityEngine.Random.Range(1, 4);
            AudioManager.Instance.PlayMusic("mainMenu" + index, true, true);
        }
    }

    /// <summary>
    /// 暴走
    /// </summary>
    public void MadRunMusic() {
        // The int range (1, 3) picks madRun1 or madRun2.
        int index = UnityEngine.Random.Range(1, 3);
        AudioManager.Instance.PlayMusic("madRun" + index, true, true);
    }


    /// <summary>
    /// 添加怪物能量点
    /// </summary>
    public void AddMadRunEnergy(float energy) {
        // Energy builds only while mad run is off. It must exceed 8000, not merely reach it: 7990
        // + 20 = 8010 starts mad run and resets the energy to 0.
        if (!GameData.IsMadRun) {
            GameData.MadRunEnergy += energy;
            if (GameData.MadRunEnergy > 1000 * 8) {
                GameData.MadRunEnergy = 0;
                SetMadRun();
            }
        }
    }

    void SetMadRun() {
        MadRunMusic();
        MapManager.instance.playerLuoShi();
        GameData.IsMadRun = true;
        // MadRunTimerLogic counts this down each frame. The four props below use the same duration
        // of 20.
        GameData.MadRunLastTime = 20;
        GlobalEvent.DispatchEvent(EventEnum.ShowMonstorTips, true);
        monster.changState(MonsterState.MadRun);      //进入暴走状态

        player.m_propService.AcquireProp(PropType.Invincible, 20);
        player.m_propService.AcquireProp(PropType.Magnet, 20);
        player.m_propService.AcquireProp(PropType.MoreCoin, 20);
        player.m_propService.AcquireProp(PropType.Quickness, 20);

        cameraServer.instance.ToHighGameCameraSize();

    }

    public void MadRunTimerLogic() {
        // Runs from Update only while isStart is true, so the countdown halts while the player is
        // dead. Below zero, mad run ends and the monster, camera and music go back to normal.
        if (GameData.IsMadRun) {
            GameData.MadRunLastTime -= Time.deltaTime;
            if (GameData.MadRunLastTime < 0) {
                GameData.IsMadRun = false;
                GlobalEvent.DispatchEvent(EventEnum.ShowMonstorTips, false);
                monster.changState(MonsterState.Normal);
                cameraServer.instance.ToLowGameCameraSize();
                AudioManager.Instance.PlayMusic("mainMusic", true, true);
                MainMenuMusic();
            }
        }
    }


    /// <summary>
    /// 检查网络连接,返回===》true表示网络良好
    /// </summary>
    /// <returns></returns>
    public static bool NetWorkStateCheck(bool isShowTip = false) {
        // Test mode skips every check. Otherwise the server connection is checked before the
        // login, and the hint for whichever check failed is shown only when isShowTip is set.
        if (UserData.TestModel) {
            return true;
        }
        if (NetworkManager.Instance.networkState != NetworkState.ConnectSucess) {
            if (isShowTip) {
                GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "plaeaseConnectToServer");
            }
            return false;
        }
        if (!UserData.IsLoginSucess) {
            if (isShowTip) {
                GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "pleaseloginout");
            }
            return false;
        }
        return true;
    }
}
