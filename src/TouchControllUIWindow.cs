/*
 * Runs the in-game touch HUD. Initialize picks the panels for the current game mode and finds the
 * player. Outside missions it also finds the monster tagged "monster". OnShowWindow and
 * OnHideWindow add and remove the global event handlers that feed the HUD. On each OnUpdate the
 * window refreshes the monster-distance warning, the level timer and its leaves, the off-screen
 * end-point tip, the mad-run slider and the slider-FX timer. Button handlers pass presses to
 * InputServer and mirror them on the m_buttonAnims animators through SetButtonStatus, which guide
 * commands also use. Button_pause swaps the normal panel for the pause panel, and the pause
 * panel's Button_play swaps them back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TouchControllUIWindow : UIWindowBase
{
    /// <summary>
    /// Number of leaf objects UpdateLeftLeafs walks, so gos_Leafs needs at least this many entries
    /// or indexing throws.
    /// </summary>
    private int c_allLeafsNum = 3;
    private int n_leftLeafs = 3;

    public TouchControllUI_endlessScore Endless_Score;

    public Image monsterTipBG_Red, monsterTipBG_Yellow;
    public MapTipsService mapTips;
    public GameObject buttons;
    public Text GemstonePiece_Text;
    public GameObject[] gos_Leafs;

    /// <summary>
    /// Set only in the endless, endless-playback and PVP branch of Initialize, and only when a
    /// "monster"-tagged object exists. While it is null, OnUpdate skips the whole distance-tip
    /// block.
    /// </summary>
    private Monster monstor;
    private Transform player;
    public GameObject levelTimerObj;
    public GameObject MonsterTipObj;
    public Text timeText;
    public Image timeImage;
    public TouchControll_PauseUI pause;
    public GameObject normal;

    private GameObject recordingicon;
    private GameObject derecordicon;
    private Transform ts_replaykit;
    /// <summary>
    /// Cleared in OnShowWindowEnd and set by OnUpdate once the monster leaves the countDown and
    /// ready states. Because OnUpdate tests it before setting it, the red warning can first appear
    /// one update after the countdown ends.
    /// </summary>
    bool isShowMonsterTipBG;

    bool isMonstorMadRun;

    /// <summary>
    /// Seconds after UpdateSliderFXWhenAdd during which UpdateSliderFXWhenOthers leaves the normal
    /// slider FX alone.
    /// </summary>
    private const float c_sliderFXAddTimer = 0.5f;
    public Image progressImage;
    public Slider MadRunTips;
    public List<GameObject> normalSlider = new List<GameObject>();
    public List<GameObject> madRunSlider = new List<GameObject>();
    public GameObject normalSliderFX;
    public GameObject madSliderFX;
    private float n_sliderFXAddTimer;
    /// <summary>
    /// False from UpdateSliderFXWhenAdd until SliderFXAddTimer runs the countdown out. While it is
    /// false, UpdateSliderFXWhenOthers does not hide normalSliderFX.
    /// </summary>
    private bool b_noAddLangTime = true;

    private GameObject aim;
    public RectTransform tips;
    private GameObject tipsGameObject;
    /// <summary>
    /// Half the view width in world units, from the aspect ratio times the orthographic
    /// half-height. For example, 1920×1080 with size 5 gives about 1.778 × 5 ≈ 8.89.
    /// </summary>
    private float width;

    /// <summary>
    /// Set by the right-button down and up handlers. controlLogic reads them to measure vertical
    /// drag from the press point.
    /// </summary>
    bool isPress;
    Vector3 mousePos;
    public Text m_guidText;

    public List<Animator> m_buttonAnims = new List<Animator>();


    /// <summary>
    /// Mission and mission-playback modes show the level timer and hide the map tips, monster tip
    /// and endless score. Endless, endless-playback and PVP do the reverse and give mapTips the
    /// monster and player. A mode in neither list leaves player unset here.
    /// </summary>
    public override void Initialize()
    {
        normal.SetActive(true);
        pause.gameObject.SetActive(false);

        monsterTipBG_Red.gameObject.SetActive(false);
        monsterTipBG_Yellow.gameObject.SetActive(false);

        GemstonePiece_Text.gameObject.SetActive(false);

        isMonstorMadRun = false;
        mapTips.showMadRun(false);

        if (GameLogicManager.instance.currentGameModel == GameModel.missionModel || GameLogicManager.instance.currentGameModel == GameModel.playRecord_mission)
        {
            if (GuideService.isGuide)
            {
                player = GuideService.getInstance().guide.transform;
            }
            else
            {
                // Uses the "player" child of the local character's object. If Find returns null,
                // player stays null; in mission mode endPointTipLogic retries this lookup while it
                // is null.
                player = MultiplayerObjectManager.GetPlayerObject(UserData.characterID).transform.Find("player");
            }

            mapTips.gameObject.SetActive(false);
            levelTimerObj.SetActive(true);
            MonsterTipObj.SetActive(false);
            Endless_Score.gameObject.SetActive(false);

        }
        else if (GameLogicManager.instance.currentGameModel == GameModel.playRecord_endless || GameLogicManager.instance.currentGameModel == GameModel.endlessModel || GameLogicManager.instance.currentGameModel == GameModel.PVPModel)
        {
            if (GuideService.isGuide)
            {
                player = GuideService.getInstance().guide.transform;
            }
            else
            {
                player = MultiplayerObjectManager.GetPlayerObject(UserData.characterID).transform.Find("player");
            }

            // If no active object has the tag, monstor keeps whatever it already held, and that
            // value is passed to mapTips below.
            GameObject tempTargetMonsterGO = GameObject.FindGameObjectWithTag("monster");
            if (tempTargetMonsterGO)
            {
                monstor = tempTargetMonsterGO.GetComponent<Monster>();
            }

            mapTips.gameObject.SetActive(true);
            mapTips.monsterScript = monstor;
            mapTips.player = player;

            levelTimerObj.SetActive(false);
            MonsterTipObj.SetActive(true);
            Endless_Score.gameObject.SetActive(true);
        }

        // Both playback modes hide the control buttons. Every other mode, PVP included, shows
        // them.
        if (GameLogicManager.instance.currentGameModel == GameModel.playRecord_endless || GameLogicManager.instance.currentGameModel == GameModel.playRecord_mission)
        {
            buttons.SetActive(false);
        }
        else
        {
            buttons.SetActive(true);
        }

        if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
        {
            // Only live mission mode gets the end-point tip; endPointTipLogic hides it in every
            // other mode.
            endPointTipsInit();
        }
        InitOperation();
        // Argument 0 asks Anrecord to set up the replay-kit menu when the replay kit is available.
        Anrecord(0);
    }


    protected override void OnShowWindow()
    {
        // Handlers are added here and removed in OnHideWindow in matching pairs. CheckAndSendNum
        // is called after the handlers are added, so an ItemCollectInfo event it raises during the
        // call reaches this window.
        GlobalEvent.AddEvent(EventEnum.ShowMonstorTips, ShowMonstorTips);
        GlobalEvent.AddEvent(EventEnum.MonstorMadRunStart, MonstorMadRunStart);
        GlobalEvent.AddEvent(EventEnum.MonstorMadRunEnd, MonstorMadRunEnd);
        GlobalEvent.AddEvent(EventEnum.ItemCollectInfo, ItemCollectInfo);
        GlobalEvent.AddEvent(EventEnum.GuideTouchUICommand, ReceviceEvent);
        if (ItemCollector.Instance)
        {
            ItemCollector.Instance.CheckAndSendNum();
        }
    }

    protected override void OnHideWindow()
    {
        GlobalEvent.RemoveEvent(EventEnum.ShowMonstorTips, ShowMonstorTips);
        GlobalEvent.RemoveEvent(EventEnum.MonstorMadRunStart, MonstorMadRunStart);
        GlobalEvent.RemoveEvent(EventEnum.MonstorMadRunEnd, MonstorMadRunEnd);
        GlobalEvent.RemoveEvent(EventEnum.ItemCollectInfo, ItemCollectInfo);
        GlobalEvent.RemoveEvent(EventEnum.GuideTouchUICommand, ReceviceEvent);
    }


    protected override void OnUpdate()
    {
        // Red wins over yellow. Red shows once the countdown is over and mapTips.tempDis is under
        // 1000. Otherwise yellow shows only during a mad run, and both are hidden when there is
        // none.
        if (player && monstor)
        {
            mapTips.setPlayerPos(player.position.x);
            // The monster's x is pushed forward by machineSize before it reaches the map tip.
            mapTips.setMonsterPos(monstor.transform.position.x + monstor.machineSize);
            if (isShowMonsterTipBG && mapTips.tempDis < 1000f)
            {
                monsterTipBG_Red.gameObject.SetActive(true);
                monsterTipBG_Yellow.gameObject.SetActive(false);
            }
            else if (!isMonstorMadRun)
            {
                monsterTipBG_Red.gameObject.SetActive(false);
                monsterTipBG_Yellow.gameObject.SetActive(false);
            }
            else
            {
                monsterTipBG_Red.gameObject.SetActive(false);
                monsterTipBG_Yellow.gameObject.SetActive(true);
            }

            // Only sets the flag true; nothing here sets it back, so it stays true until the
            // window is shown again.
            if (monstor.monsterCurrentState != MonsterState.countDown && monstor.monsterCurrentState != MonsterState.ready)
            {
                isShowMonsterTipBG = true;
            }
        }

        // 更新关卡计时器
        UpdateLevelTimer();
        //更新EndPointTip
        endPointTipLogic();
        //更新MadRunTips
        MadRunTipsLogic();

        SliderFXAddTimer();
    }



    // ************************ 原型测试 ***********************
    // *
    // * 描述：更新关卡计时器 
    // *
    // *********************************************************
    private void UpdateLevelTimer()
    {
        if (GameLogicManager.instance.levelTimer)
        {
            // Scales the remaining time to hundredths and truncates it, so 12.345 becomes 1234
            // before formatting.
            int tempCountHundred = (int)(GameLogicManager.instance.levelTimer.LeftCountTime * 100);
            timeText.text = GALMETOR.Utils.GetTimeFormat(tempCountHundred);

            if (GameData.levelMapModelInfo != null)
            {
                // Fill is the remaining fraction of the limit; 30 left of a 60 limit gives 0.5.
                timeImage.fillAmount = GameLogicManager.instance.levelTimer.LeftCountTime / GameData.levelMapModelInfo.levelTimeLimit;

                UpdateLeftLeafs();
            }
        }
    }

    private void UpdateLeftLeafs()
    {
        // Uses the same left/limit ratio as the fill bar. It is only reached from UpdateLevelTimer,
        // inside the same levelMapModelInfo null check as the fill.
        n_leftLeafs = GameLogicManager.instance.GetStarNumber((GameLogicManager.instance.levelTimer.LeftCountTime / GameData.levelMapModelInfo.levelTimeLimit));

        // Lights the first n_leftLeafs leaves and hides the rest, touching only those whose state
        // changes. For example, a star count of 2 leaves 0 and 1 on and 2 off; counts above 3
        // light all three.
        for (int i = 0; i < c_allLeafsNum; i++)
        {
            if (i < n_leftLeafs)
            {
                if (!gos_Leafs[i].activeSelf)
                {
                    gos_Leafs[i].SetActive(true);
                }
            }
            else
            {
                if (gos_Leafs[i].activeSelf)
                {
                    gos_Leafs[i].SetActive(false);
                }
            }
        }
    }

    void ItemCollectInfo(params object[] args)
    {
        GemstonePiece_Text.gameObject.SetActive(true);

        // Shows the two arguments as a fraction, so 3 and 5 become "3/5". The label is shown on
        // the first event and is not hidden again here.
        GemstonePiece_Text.text = args[0] + "/" + args[1];
    }

    /// <summary>
    /// When isEndPlayBack is true, the pause panel shows its end-of-playback state and the game is
    /// neither paused nor logged. When false, the pause is logged to analytics, per level in
    /// mission mode and generically otherwise, and GamePause is called.
    /// </summary>
    public void Button_pause(bool isEndPlayBack)
    {
        AudioManager.Instance.PlaySFX("button");

        normal.SetActive(false);
        pause.gameObject.SetActive(true);
        pause.RecordPlayStaetShow(isEndPlayBack);

        if (!isEndPlayBack)
        {
            if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
            {
                DCEvent.onEvent(GameData.levelMapModelInfo.mapID + " 关卡暂停");
                SDKManager.Instance.LogEvent("关卡暂停", GameLogicManager.instance.currentGameModel + GameData.levelMapModelInfo.mapID.ToString());
                SDKManager.ButtonClickEvt("关卡暂停", "Button_pause");
            }
            else
            {
                DCEvent.onEvent("游戏暂停");
                SDKManager.Instance.LogEvent("游戏暂停", string.Empty + GameLogicManager.instance.currentGameModel);
                SDKManager.ButtonClickEvt("游戏暂停", "Button_pause");
            }
            GameLogicManager.instance.GamePause();
        }
    }

    public override void Button_Exit()
    {
        // Lowers the camera size, then toggles: it resumes through the pause panel if that panel
        // is showing, and otherwise pauses.
        cameraServer.instance.ToLowGameCameraSize();

        if (pause.gameObject.activeSelf)
        {
            pause.Button_play();
        }
        else
        {
            Button_pause(false);
        }
    }

    /// <summary>
    /// Returns early if the "go_replaykit" object or its GoReplayKit component is missing. When the
    /// replay kit is unavailable it clears the component instead. After that check, only 0 and 2
    /// have an effect.
    /// </summary>
    public void Anrecord(int isrecording = 0)//isrecording; 0 非录屏 2 强制结束录屏
    {

        GameObject goReplayKit = GameObject.Find("go_replaykit");
        if (goReplayKit == null)
        {
            return;
        }
        ts_replaykit = goReplayKit.transform;
        GoReplayKit comp_GoReplayKit = ts_replaykit.GetComponent<GoReplayKit>();
        if (comp_GoReplayKit == null)
        {
            return;
        }
        if (!UnityReplayKit.Instance.IsReplayKitAvailable)
        {
            comp_GoReplayKit.clear();
            return;
        }

        if (isrecording == 2)
        {
            comp_GoReplayKit.sub_stop_btn_fun();
        }

        if (isrecording == 0)
        {
            comp_GoReplayKit.init_menu();
        }

    }


    protected override void OnShowWindowEnd()
    {
        // Resets the warning flag on each show, so the red tip waits again for the monster
        // countdown.
        isShowMonsterTipBG = false;
    }

    private void ShowMonstorTips(params object[] pars)
    {
        // pars[0] must be a boxed bool or the cast throws. Either branch copies the value to both
        // the map tip and isMonstorMadRun.
        if ((bool)pars[0] == false)
        {
            mapTips.showMadRun(false);
            isMonstorMadRun = false;
        }
        else if ((bool)pars[0] == true)
        {
            mapTips.showMadRun(true);
            isMonstorMadRun = true;
        }
    }

    private void MonstorMadRunStart(params object[] pars)
    {
        // Only raises the flag and leaves mapTips alone, whereas MonstorMadRunEnd also hides the
        // map's mad-run tip.
        isMonstorMadRun = true;
    }

    private void MonstorMadRunEnd(params object[] pars)
    {
        isMonstorMadRun = false;
        mapTips.showMadRun(false);
    }

    /// <summary>
    /// 8000 is the full energy bar while charging and 20 the full mad-run duration; both GameData
    /// fields are floats.
    /// </summary>
    private void MadRunTipsLogic()
    {
        // Runs only in live endless and PVP modes, so endless playback leaves the slider as it is.
        if (GameLogicManager.instance.currentGameModel == GameModel.endlessModel || GameLogicManager.instance.currentGameModel == GameModel.PVPModel)
        {
            if (!GameData.IsMadRun)
            {
                // For example, 4000 energy gives 0.5 while charging and 5 remaining gives 0.25
                // during a run; Slider clamps any value to its range.
                MadRunTips.value = GameData.MadRunEnergy / 8000;
            }
            else
            {
                MadRunTips.value = GameData.MadRunLastTime / 20;
            }

            // The normal and mad-run slider sets are shown exclusively, following
            // GameData.IsMadRun.
            for (int i = 0; i < normalSlider.Count; i++)
            {
                normalSlider[i].SetActive(!GameData.IsMadRun);
            }

            for (int i = 0; i < madRunSlider.Count; i++)
            {
                madRunSlider[i].SetActive(GameData.IsMadRun);
            }
        }
    }

    public void UpdateSliderFXWhenOthers()
    {
        // A recent UpdateSliderFXWhenAdd keeps the normal FX visible until its 0.5 s window ends.
        // The mad FX always follows IsMadRun.
        if (b_noAddLangTime)
        {
            normalSliderFX.SetActive(false);
        }

        madSliderFX.SetActive(GameData.IsMadRun);
    }

    private void SliderFXAddTimer()
    {
        // Counts down by frame time and frees the normal FX on the first update at or below zero,
        // so the window lasts 0.5 s plus up to one frame.
        if (n_sliderFXAddTimer > 0)
        {
            n_sliderFXAddTimer -= Time.deltaTime;
        }
        else
        {
            b_noAddLangTime = true;
        }
    }

    public void UpdateSliderFXWhenAdd()
    {
        // Shows only the FX for the current slider mode and restarts the 0.5 s window that
        // protects it.
        normalSliderFX.SetActive(!GameData.IsMadRun);
        madSliderFX.SetActive(GameData.IsMadRun);
        b_noAddLangTime = false;
        n_sliderFXAddTimer = c_sliderFXAddTimer;
    }

    private void endPointTipsInit()
    {
        if (EndPointServer.instance != null)
        {
            aim = EndPointServer.instance.gameObject;
        }

        // The tip effect is created once under the tips object and reused if this runs again.
        if (tipsGameObject == null)
        {
            tipsGameObject = GetInstanceObject.GetInstance(tips.gameObject, "fx_sjs20");
            tipsGameObject.SetActive(false);
        }

        width = (float)Screen.width / (float)Screen.height * Camera.main.orthographicSize;
    }

    private void endPointTipLogic()
    {
        if (GameLogicManager.instance.currentGameModel == GameModel.missionModel)
        {
            if (player == null)
            {
                if (GuideService.isGuide)
                {
                    player = GuideService.getInstance().guide.transform;
                }
                else
                {
                    player = MultiplayerObjectManager.GetPlayerObject(UserData.characterID).transform.Find("player");
                }
            }
            // Keeps retrying the end point each update until EndPointServer exists.
            if (aim == null && EndPointServer.instance != null)
            {
                aim = EndPointServer.instance.gameObject;
            }
            if (player == null || aim == null)
            {
                return;
            }
            //logic
            Vector3 distance = aim.transform.position - player.position;
            // Tests the end point's offset from the player, not from the camera centre, against
            // the half-width and half-height box. If it is inside, the tip is hidden.
            if (distance.x > -width && distance.x < width && distance.y < Camera.main.orthographicSize && distance.y > -Camera.main.orthographicSize)
            {
                tips.gameObject.SetActive(false);
            }
            else
            {
                tips.gameObject.SetActive(true);
                tipsGameObject.SetActive(true);

                // Clamps the offset to the box edge, so with width 8.89 and size 5 an offset of
                // (20, 2) becomes (8.89, 2). That world-unit value is then used directly as the UI
                // anchored position.
                if (distance.x < -width)
                {
                    distance.x = -width;
                }

                if (distance.x > width)
                {
                    distance.x = width;
                }

                if (distance.y > Camera.main.orthographicSize)
                {
                    distance.y = Camera.main.orthographicSize;
                }

                if (distance.y < -Camera.main.orthographicSize)
                {
                    distance.y = -Camera.main.orthographicSize;
                }

                tips.anchoredPosition = distance;
            }
        }
        else
        {
            tips.gameObject.SetActive(false);
        }
    }

    private void InitOperation()
    {
        // Mode 0 hides buttons 0 and 1 and anchors button 2 at the bottom-left, 200 and 210 in.
        // Other modes show them and anchor button 2 at the bottom-right, 200 in from the right. In
        // mode 0 the big-button handlers also press and release the left input.
        if (UserData.operationModle == 0)
        {
            m_buttonAnims[0].gameObject.SetActive(false);
            m_buttonAnims[1].gameObject.SetActive(false);
            m_buttonAnims[2].GetComponent<RectTransform>().anchorMin = Vector2.zero;
            m_buttonAnims[2].GetComponent<RectTransform>().anchorMax = Vector2.zero;
            m_buttonAnims[2].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(200, 210, 0);
        }
        else
        {
            m_buttonAnims[0].gameObject.SetActive(true);
            m_buttonAnims[1].gameObject.SetActive(true);
            m_buttonAnims[2].GetComponent<RectTransform>().anchorMin = new Vector2(1.0f, 0);
            m_buttonAnims[2].GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 0);
            m_buttonAnims[2].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-200, 210, 0);
        }


    }

    #region 按钮事件
    public void leftButtonDown()
    {
        InputServer.instance.leftButtonDown();
        // Animator indices: 0 is this button, 1 the second left button, 2 the left-hand big button
        // and 3 the right big button.
        SetButtonStatus(0, ButtonStatus.Press, true);
    }

    public void leftButtonUp()
    {
        InputServer.instance.leftButtonUp();
        SetButtonStatus(0, ButtonStatus.Press, false);
    }

    public void leftButtonDown2()
    {
        InputServer.instance.leftButtonDown2();
        SetButtonStatus(1, ButtonStatus.Press, true);
    }

    public void leftButtonUp2()
    {
        InputServer.instance.leftButtonUp2();
        SetButtonStatus(1, ButtonStatus.Press, false);
    }

    public void rightButtonEventDown()
    {
        isPress = true;
        mousePos = Input.mousePosition;
        InputServer.instance.rightButtonEventDown();
        SetButtonStatus(3, ButtonStatus.Press, true);

        // While a big button is held, buttons 0 and 1 are marked clickable, and its release clears
        // them again.
        SetButtonStatus(0, ButtonStatus.CanClick, true);
        SetButtonStatus(1, ButtonStatus.CanClick, true);
        // In operation mode 0, buttons 0 and 1 are hidden, so the big button also sends the left
        // input.
        if (UserData.operationModle == 0)
        {
            InputServer.instance.leftButtonDown();
        }
    }

    public void rightButtonEventDown_left() //这是一个给左手玩家 对应原先右侧大按钮的接口
    {
        isPress = true;
        mousePos = Input.mousePosition;
        InputServer.instance.rightButtonEventDown_left();
        SetButtonStatus(2, ButtonStatus.Press, true);

        SetButtonStatus(0, ButtonStatus.CanClick, true);
        SetButtonStatus(1, ButtonStatus.CanClick, true);
        if (UserData.operationModle == 0)
        {
            InputServer.instance.leftButtonDown();
        }
    }

    public void rightButtonEventUp()
    {
        isPress = false;
        InputServer.instance.rightButtonEventUp();
        SetButtonStatus(3, ButtonStatus.Press, false);

        SetButtonStatus(0, ButtonStatus.CanClick, false);
        SetButtonStatus(1, ButtonStatus.CanClick, false);
        if (UserData.operationModle == 0)
        {
            InputServer.instance.leftButtonUp();
        }
    }

    public void rightButtonEventUp_left()
    {
        isPress = false;
        // Sends the same rightButtonEventUp input as the right-hand release and differs only in
        // clearing animator 2.
        InputServer.instance.rightButtonEventUp();
        SetButtonStatus(2, ButtonStatus.Press, false);

        SetButtonStatus(0, ButtonStatus.CanClick, false);
        SetButtonStatus(1, ButtonStatus.CanClick, false);
        if (UserData.operationModle == 0)
        {
            InputServer.instance.leftButtonUp();
        }
    }

    void controlLogic()
    {
        if (isPress)
        {
            // Uses a 40-pixel dead zone. From a press at y = 100, y = 150 sends leftButtonDown, y
            // = 55 sends leftButtonDown2, and y = 120 sends leftButtonUp2.
            if (Input.mousePosition.y > mousePos.y + 40)
            {
                leftButtonDown();
            }
            else if (Input.mousePosition.y < mousePos.y - 40)
            {
                leftButtonDown2();
            }
            else
            {
                leftButtonUp2();
            }
        }
    }

    void SetButtonStatus(int buttonID, ButtonStatus op, bool status)
    {
        // Maps the status to an animator bool; any op other than Press or Flicker sets
        // "IsCanClick". buttonID must index m_buttonAnims.
        string temp = string.Empty;
        if (op == ButtonStatus.Press)
        {
            temp = "IsPress";
        }
        else if (op == ButtonStatus.Flicker)
        {
            temp = "IsFlicker";
        }
        else
        {
            temp = "IsCanClick";
        }
        m_buttonAnims[buttonID].SetBool(temp, status);
    }

    public void ReceviceEvent(params object[] pars)
    {
        // Expects a string, an int, a ButtonStatus and a bool in that order; other types make the
        // casts throw.
        string content = (string)pars[0];
        int buttonID = (int)pars[1];
        ButtonStatus op = (ButtonStatus)pars[2];
        bool status = (bool)pars[3];

        ReceviceGuideCommand(content, buttonID, op, status);
    }

    #region 新手引导事件

    public void ReceviceGuideCommand(string content, int buttonID, ButtonStatus op, bool status)
    {
        // The guide text is updated even when the op is NoAction, which only skips the animator
        // change.
        m_guidText.text = content;
        if (op != ButtonStatus.NoAction)
        {
            SetButtonStatus(buttonID, op, status);
        }
    }

    #endregion

    #endregion
}
