/*
 * Drives the result screen shown after a level in level mode is cleared. OnAwake builds the star
 * and first-clear effects, reads three config values kept for later, and may show an ad.
 * Initialize logs analytics, stores the result and sets the screen to its hidden starting state.
 * OnShowWindowEnd then logs more events, uploads the result and starts the SetStarNumber
 * coroutine, which reveals stars, info and buttons in timed steps. The next-level and exit buttons
 * both hide this window before switching to the next level or returning to the level menus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SUIFW;
using GALMETOR;

public class LevelPassWindow : UIWindowBase
{
    /// <summary>
    /// One entry per star slot, in reveal order; SetStarNumber turns on the first getStarNum
    /// entries.
    /// </summary>
    public List<GameObject> startsUIList = new List<GameObject>();
    public Text timer_Text;
    public GameObject timer_Image;
    public DoTweenAnimtions record_breaking_Image_Anim;
    public GameObject info;
    public GameObject buttons;
    public GameObject button_NextLevel;
    public Text Text_share_Diamond;

    /// <summary>
    /// Copy of GameData.levalResultData taken in Initialize; the later handlers read it rather than
    /// GameData.
    /// </summary>
    private LevelData levalData;
    /// <summary>
    /// Set in Initialize from ReplacePlayerLevelData; SetStarNumber uses it to pick the
    /// record-breaking animation or the plain timer background.
    /// </summary>
    private bool isRecord_breaking;

    private GameValueConfig unlockEndlessModelNeedPassLevelConf;
    private GameValueConfig showEvaluateDialogWindowLevelConf;
    private GameValueConfig dayFirstShareDiamondNumConf;

    //首次成功后播放的动效
    private GameObject uifx_jsjm01;

    protected override void OnAwake()
    {
        for (int i = 0; i < startsUIList.Count; i++)
        {
            // Both effect instances go under every star slot, so a slot's effects are shown or
            // hidden together when SetStarNumber toggles the slot.
            GetInstanceObject.GetInstance(startsUIList[i], "uifx_jsxx02");//默认状态
            GetInstanceObject.GetInstance(startsUIList[i], "uifx_jsxx01");//完成状态
        }
        uifx_jsjm01 = GetInstanceObject.GetInstance(windowRoot, "uifx_jsjm01");//首次成功后播放的动效

        //游戏相关配置表
        List<GameValueConfig> gameValueConfigs = ConfigDataManager.GetConfig<GameValueConfig>();
        // These lookups run once per awake; the button handlers read the cached entries later
        // without looking them up again.
        unlockEndlessModelNeedPassLevelConf = Utils.GetItemFromFieldValue(gameValueConfigs, "key", "unlockEndlessModelNeedPassLevel");
        showEvaluateDialogWindowLevelConf = Utils.GetItemFromFieldValue(gameValueConfigs, "key", "showEvaluateDialogWindowLevel");
        dayFirstShareDiamondNumConf = Utils.GetItemFromFieldValue(gameValueConfigs, "key", "dayFirstShareDiamondNum");

        GameValueConfig conf = Utils.GetItemFromFieldValue(gameValueConfigs, "key", "ADShowOdds");
        // Random.Range with int bounds returns 0 to 9999, so conf.value is read in
        // ten-thousandths: a value of 2500 shows the ad about one time in four.
        if (Random.Range(0, 10000) < conf.value)
        {
            Debug.Log("播放交叉推广广告");
            SingleSDKForUnity.SingleSDKOpenApi.getInstance().ShowAdPage();
        }
    }

    public override void Initialize()
    {
        //开始页面的初始化工作-------------------------
        DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通关关卡模式");

        SDKManager.Instance.LogEvent("通关关卡模式", GameData.levelMapModelInfo.mapID.ToString());
        SDKManager.LevelStateEvt("level_played", GameData.levelMapModelInfo.mapID.ToString(), 0, GameData.levalResultData.getStarNum);

        // Hidden here and turned back on by SetStarNumber once the window has finished opening.
        uifx_jsjm01.SetActive(false);

        levalData = GameData.levalResultData;

        //计时
        timer_Text.text = Utils.GetTimeFormat(levalData.useTime);

        //刷新数据
        if (UserData.playerLevelData.ReplacePlayerLevelData(GameData.levelMapType, levalData))
        {
            isRecord_breaking = true;
        }
        else
        {
            isRecord_breaking = false;
        }

        // Everything below is hidden until SetStarNumber reveals it step by step.
        record_breaking_Image_Anim.gameObject.SetActive(false); //打破记录动效
        timer_Image.SetActive(false);               //计时背景图
        info.SetActive(false);                      //计时
        buttons.SetActive(false);                   //按钮

        // The share reward label is shown only while the player has not shared yet, with the
        // configured diamond count, for example "+50".
        if (!UserData.IsShared)
        {
            Text_share_Diamond.gameObject.SetActive(true);
            Text_share_Diamond.text = "+" + dayFirstShareDiamondNumConf.value;
        }
        else
        {
            Text_share_Diamond.gameObject.SetActive(false);
        }

        //解锁下一关特效
        GameData.levalShowUnlockFXData = UserData.playerLevelData.UnlockNextLevelUseStarNumber(GameData.levelMapType);

        //首次3水晶奖励
        if (GameData.isCaculateFirst3Star && levalData.getStarNum == 3)
        {
            // Two coroutines run side by side, so ten diamond effects play interleaved rather than
            // five after five.
            StartCoroutine(DiamondAward());
            //额外奖励一次
            StartCoroutine(DiamondAward());
        }
    }

    /// <summary>
    /// Plays five diamond effects 0.2 s apart. Each one starts 500 units above timer_Image, moves
    /// down to it on a Bezier path over 0.5 s, then goes back to the pool, and a short hit effect
    /// plays under timer_Image for 0.5 s.
    /// </summary>
    private IEnumerator DiamondAward()
    {
        Vector3 pos = timer_Image.transform.position;
        for (int i = 0; i < 5; i++)
        {
            AudioManager.Instance.PlaySFX("getDiamond");
            // Pooled instances may come back with another parent or scale, so scale, parent and
            // position are set again every time.
            GameObject effect = ObjectPool.instance.getInstance("fx_diamond", GetInstanceObject.GetPrefab("fx_diamond"));
            effect.transform.localScale = new Vector3(3, 3, 3);
            effect.transform.SetParent(windowRoot.transform);
            effect.SetActive(true);
            effect.transform.position = pos;
            effect.transform.position += new Vector3(0, 500, 0);
            AnimSystem.UguiAlpha(effect, 0, 1f, 0.5f);
            AnimSystem.Scale(effect, Vector3.one, 0.5f);
            AnimSystem.BezierMove(effect, effect.transform.position, pos, 0.5f, InteType.InQuad, false, PathType.Bezier3, new float[] { 500, 500 }, (objs) =>
            {
                ObjectPool.instance.destroy_usePool((GameObject)objs[0]);
                GameObject fx = GetInstanceObject.GetInstance(timer_Image, "fx_sjs18");
                Destroy(fx, 0.5f);
            }, effect);
            yield return new WaitForSeconds(0.2f);
        }
    }

    protected override void OnShowWindowEnd()
    {
        // The cached touch window may be absent; it is only told to hide the play area when it
        // exists.
        TouchControllUIWindow tc = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
        if (tc != null)
        {
            //隐藏游戏区域
            tc.Anrecord(2);
        }

        DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时获得的水晶数量" + levalData.getStarNum);

        SDKManager.Instance.LogEvent("通过时获得的水晶数量", GameData.levelMapModelInfo.mapID.ToString() + "|" + levalData.getStarNum + "|");

        //通过时长分布统计
        float time = levalData.useTime / 100f;
        float lastBucketLimit = 50;
        string lastBucketLabel = "40s-50s";

        if (GameData.levelMapModelInfo.mapID == 1 ||
            GameData.levelMapModelInfo.mapID == 2 ||
            GameData.levelMapModelInfo.mapID == 3)
        {
            lastBucketLimit = 60;
            lastBucketLabel = "40s-1min";
        }

        if (time < 20)
        {
            DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时间分布<20s");
            SDKManager.Instance.LogEvent("通过时间分布<20s", GameData.levelMapModelInfo.mapID.ToString());
        }
        else if (time < 40)
        {
            DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时间分布20-40s");
            SDKManager.Instance.LogEvent("通过时间分布20-40s", GameData.levelMapModelInfo.mapID.ToString());
        }
        else if (time < lastBucketLimit)
        {
            DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时间分布" + lastBucketLabel);
            SDKManager.Instance.LogEvent("通过时间分布" + lastBucketLabel, GameData.levelMapModelInfo.mapID.ToString());
        }

        //上传关卡数据
        GameLevelSettlementNet net = NetworkManager.Instance.GetMessageController<GameLevelSettlementNet>();
        // The callback runs when the server replies. A positive award means the player is now the
        // top holder, so the award goes into GameData.getTopAwardDiamond for the leaderboard item
        // to play its animation later.
        net.SendLevelData(GameData.levelMapType, levalData, (awardDiamond) =>
        {
            //判断自己是否为擂主，是的话增加水晶并显示动画效果
            if (awardDiamond > 0)
            {
                Debug.Log("成为擂主，上传记录");
                GameData.getTopAwardDiamond = awardDiamond;
                SDKManager.ItemChangeEvt("item_incoming", "精灵石", awardDiamond, "成为关卡擂主奖励精灵石");

                //非视频通关，则记录下来本次通关记录
                if (GameLogicManager.instance.currentGameModel != GameModel.playRecord_mission)//怕重复上传
                {
                    //记录本局游戏的录像并保存，上传服务器
                    PlaybackController.Instance.SaveAndSendData(GameModel.missionModel);
                }
            }
        });

        //保存自己的记录到本地
        UserData.playerLevelData.SavePlayerLevelDataToLocal();

        //播放动效
        StartCoroutine(SetStarNumber(levalData.getStarNum));
    }

    /// <summary>
    /// Reveals the result step by step: hide all stars, wait for the window transition, play the
    /// first-clear effect, show num stars 0.35 s apart with rising combo sounds, then show info,
    /// then the record or timer image, then the buttons. Last of all it decides whether the
    /// next-level button is visible.
    /// </summary>
    private IEnumerator SetStarNumber(int num)
    {
        //默认状态
        for (int i = 0; i < startsUIList.Count; i++)
        {
            startsUIList[i].SetActive(false);
        }

        yield return new WaitForSeconds(0.3f);  //从前一个窗口转换过来，需要时间

        //首次成功动效
        uifx_jsjm01.SetActive(true);
        yield return new WaitForSeconds(0.25f);

        //星星显示
        for (int i = 0; i < num; i++)
        {
            // The sound name comes from the star index, so star 1 plays "combo-01" and star 3
            // plays "combo-03".
            AudioManager.Instance.PlaySFX("combo-0" + (i + 1).ToString());
            startsUIList[i].SetActive(true);
            yield return new WaitForSeconds(0.35f);
        }

        yield return new WaitForSeconds(0.4f);
        info.SetActive(true);   //时间啥的

        //破纪录动画、显示计时背景
        if (isRecord_breaking)
        {
            yield return new WaitForSeconds(0.2f);
            record_breaking_Image_Anim.gameObject.SetActive(true);
            record_breaking_Image_Anim.PlayAnim("anim", record_breaking_Image_Anim.transform, null);
        }
        else
        {
            timer_Image.SetActive(true);
        }


        yield return new WaitForSeconds(0.4f);
        buttons.SetActive(true);

        //显示英雄解锁
        if (GameData.unlockItem != null)
        {
            UIManager.Instance.OpenWindow<UnlockItemTipWindow>((win) =>
            {
                ((UnlockItemTipWindow)win).Initialize(GameData.unlockItem);
            });
        }

        //判断下一关按钮是否显示
        if (LevelMapController.Instance.GetMapLevelData(GameData.levelMapType, GameData.levelMapModelInfo.mapID + 1) != null &&
            UserData.playerLevelData.GetUnlockTopLevelData(GameData.levelMapType).levelID > levalData.levelID)
        {
            button_NextLevel.SetActive(true);
        }
        else
        {
            button_NextLevel.SetActive(false);
        }

        // This must run after the check above because it can only turn the button off.
        ShowNextLevelButtonAboutLock();
    }

    /// <summary>
    /// 显示下一关按钮关于难度的控制
    /// </summary>
    private void ShowNextLevelButtonAboutLock()
    {
        //解锁到第几关
        int unlockLevel = PlayerPrefs.GetInt("DiffDeblocking", 4) * 5;
        //下一关超出解锁的关卡则不显示下一关按钮
        if (unlockLevel <= levalData.levelID + 1)
        {
            button_NextLevel.SetActive(false);
        }
    }

    //分享----------------------------------
    public void Button_share()
    {
        AudioManager.Instance.PlaySFX("button");
        ShareSDKController.Instance.ShareGame();
    }

    //下一关--------------------------------
    public void Button_NextLevel()
    {
        PlayerLevelDataNet net = NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
        // Asks for the next level's top-holder data while the fade runs, before that level starts.
        net.GetPlayerLevelTopOwnerData(levalData.levelID + 1);

        CameraFade.Instance.FadeInToOut(0.3f, 0.3f, 0.3f, () =>
        {
            UIManager.Instance.HideWindow(this, () =>
            {
                // The next level is found by levelID + 1 on the same map type and is set before
                // GameStart so the game loads that level.
                GameData.levelMapModelInfo = LevelMapController.Instance.GetMapLevelData(GameData.levelMapType, levalData.levelID + 1);
                GameLogicManager.instance.currentGameModel = GameModel.missionModel;
                //启动关卡计时
                if (!GuideService.getInstance().JudgeIsStartGuide())
                {
                    UIManager.Instance.OpenWindow<TouchControllUIWindow>(null);
                    GameLogicManager.instance.StartLevelTimer();
                }
                GameLogicManager.instance.GameStart();

            }, false);
        });
    }

    //退出--------------------------------
    public void Button_exit()
    {
        AudioManager.Instance.PlaySFX("button");

        // Game logic is resumed before the window hides, and the mode is set to endless before
        // going back to the main menu.
        GameLogicManager.instance.GamePlay();       //恢复游戏逻辑

        UIManager.Instance.HideWindow(this, () =>
        {
            CameraFade.Instance.FadeInToOut(0.3f, 0.6f, 0.5f, () =>
            {
                GameLogicManager.instance.currentGameModel = GameModel.endlessModel;

                GameLogicManager.instance.backMainMenu();

                Debug.Log("levalData.levelID: " + levalData.levelID);
                Debug.Log("  GameData.levalShowUnlockFXData :" + GameData.levalShowUnlockFXData);

                Debug.Log("关卡ID： " + GameData.levelMapModelInfo.mapID + "  Config.unlockEndlessModelNeedPassLevel: " + unlockEndlessModelNeedPassLevelConf.value);

                if (GameData.levelMapType == LevelMapType.HallowmasType) //万圣节关卡结束后打开万圣节窗口
                {
                    UIManager.Instance.OpenWindow<HallowmasWindow>();
                }
                else
                {
                    // The play-mode window opens once: when the finished map is one before the
                    // configured unlock level and the "isShowUnlockEndlessFX" flag is still 0.
                    // Otherwise the level list opens.
                    if (GameData.levelMapModelInfo.mapID == unlockEndlessModelNeedPassLevelConf.value - 1 &&
                        PlayerPrefs.GetInt("isShowUnlockEndlessFX", 0) == 0)
                    {
                        UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
                    }
                    else
                    {
                        UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
                    }

                    // The rating dialog opens at most once, because the flag is set to 1 as soon
                    // as it is shown.
                    if (levalData.levelID >= showEvaluateDialogWindowLevelConf.value &&
                        PlayerPrefs.GetInt("IsShowEvaluateDialog", 0) == 0)
                    {
                        UIManager.Instance.OpenWindow<EvaluateDialogWindow>();
                        PlayerPrefs.SetInt("IsShowEvaluateDialog", 1);
                    }
                }
            });
        }, false);

    }

    /// <summary>
    /// The base-class exit hook goes through the same path as the exit button.
    /// </summary>
    public override void Button_Exit()
    {
        Button_exit();
    }
}
