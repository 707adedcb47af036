/*
 * Shows the result screen after a level is cleared. It records the run, logs analytics events and
 * uploads the result, then reveals the stars, a record badge or the timer, and the buttons in a
 * timed sequence. OnAwake caches the effect objects and three GameValueConfig entries. Initialize
 * reads GameData.levalResultData and hides the panels, and OnShowWindowEnd logs and saves the run
 * before starting the SetStarNumber coroutine. The buttons then leave either for the next level or
 * for a menu. Initialize must run before OnShowWindowEnd and the buttons, because they all read
 * levalData and isRecord_breaking, which it sets.
 */
using System.Collections;
using System.Collections.Generic;
using GALMETOR;
using UnityEngine;
using UnityEngine.UI;
public class HallowmasLevelPassWindow : UIWindowBase
{
    /// <summary>
    /// Star slots in display order. SetStarNumber turns on the first getStarNum of them, so the
    /// star count must not exceed the list length.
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
    /// The finished run's result, taken from GameData in Initialize and read by every later step.
    /// </summary>
    private LevelData levalData;
    /// <summary>
    /// Comes from the return value of ReplacePlayerLevelData and decides whether the record badge
    /// or the timer image appears.
    /// </summary>
    private bool isRecord_breaking;

    private GameValueConfig unlockEndlessModelNeedPassLevelConf;
    private GameValueConfig showEvaluateDialogWindowLevelConf;
    private GameValueConfig dayFirstShareDiamondNumConf;
    private GameObject uifx_jsjm01;
    protected override void OnAwake()
    {
        // Both star effects are attached to each star slot once per window instance.
        for (int i = 0; i < startsUIList.Count; i++)
        {
            GetInstanceObject.GetInstance(startsUIList[i], "uifx_jsxx02");
            GetInstanceObject.GetInstance(startsUIList[i], "uifx_jsxx01");
        }
        uifx_jsjm01 = GetInstanceObject.GetInstance(windowRoot, "uifx_jsjm01");
        // The three settings are looked up by their "key" field once here, then read in Initialize
        // and Button_exit.
        List<GameValueConfig> datas = ConfigDataManager.GetConfig<GameValueConfig>();
        unlockEndlessModelNeedPassLevelConf = Utils.GetItemFromFieldValue<GameValueConfig>(datas, "key", "unlockEndlessModelNeedPassLevel");
        showEvaluateDialogWindowLevelConf = Utils.GetItemFromFieldValue<GameValueConfig>(datas, "key", "showEvaluateDialogWindowLevel");
        dayFirstShareDiamondNumConf = Utils.GetItemFromFieldValue<GameValueConfig>(datas, "key", "dayFirstShareDiamondNum");
    }
    public override void Initialize()
    {
        DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通关关卡模式");
        SDKManager.Instance.LogEvent("通关关卡模式", GameData.levelMapModelInfo.mapID.ToString());

        // Stays hidden until SetStarNumber turns it on 0.3 s into the reveal.
        uifx_jsjm01.SetActive(false);

        levalData = GameData.levalResultData;
        timer_Text.text = GALMETOR.Utils.GetTimeFormat(levalData.useTime);

        if (UserData.playerLevelData.ReplacePlayerLevelData(GameData.levelMapType, levalData))
        {
            isRecord_breaking = true;
        }
        else
        {
            isRecord_breaking = false;
        }
        // The badge, timer, info and buttons start hidden so the coroutine can reveal them one at
        // a time.
        record_breaking_Image_Anim.gameObject.SetActive(false);
        timer_Image.SetActive(false);
        info.SetActive(false);
        buttons.SetActive(false);
        // The first-share diamond label appears only while UserData.IsShared is false; a config
        // value of 20 shows "+20".
        if (!UserData.IsShared)
        {
            Text_share_Diamond.gameObject.SetActive(true);
            Text_share_Diamond.text = "+" + dayFirstShareDiamondNumConf.value;
        }
        else
        {
            Text_share_Diamond.gameObject.SetActive(false);
        }

        // HallowmasWindow reads this on its next show to animate the newly unlocked candle, then
        // clears it.
        GameData.levalShowUnlockFXData = UserData.playerLevelData.UnlockNextLevelUseStarNumber(GameData.levelMapType);
    }

    protected override void OnShowWindowEnd()
    {
        TouchControllUIWindow touchControllUIWindow = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
        if (touchControllUIWindow != null)
        {
            touchControllUIWindow.Anrecord(2);
        }

        DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时获得的水晶数量" + levalData.getStarNum.ToString());
        SDKManager.Instance.LogEvent("通过时获得的水晶数量", GameData.levelMapModelInfo.mapID.ToString() + "|" + levalData.getStarNum.ToString() + "|");

        // useTime is divided by 100 to get seconds. For example, 3550 gives 35.5 s, which falls in
        // the 20-40 s bucket.
        float passTime = levalData.useTime / 100f;
        float passTimeL = 50;
        string passTimeS = "40s-50s";
        // Maps 1 to 3 raise the third bucket's upper limit from 50 to 60 s. Times at or above that
        // limit log no distribution event.
        if (GameData.levelMapModelInfo.mapID == 1 || GameData.levelMapModelInfo.mapID == 2 || GameData.levelMapModelInfo.mapID == 3)
        {
            passTimeL = 60;
            passTimeS = "40s-1min";
        }
        if (passTime < 20)
        {
            DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时间分布<20s");
            SDKManager.Instance.LogEvent("通过时间分布<20s", GameData.levelMapModelInfo.mapID.ToString());
        }
        else if (passTime < 40)
        {
            DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时间分布20-40s");
            SDKManager.Instance.LogEvent("通过时间分布20-40s", GameData.levelMapModelInfo.mapID.ToString());
        }
        else if (passTime < passTimeL)
        {
            DCEvent.onEvent(GameData.levelMapModelInfo.mapID.ToString() + " 通过时间分布" + passTimeS);
            SDKManager.Instance.LogEvent("通过时间分布" + passTimeS, GameData.levelMapModelInfo.mapID.ToString());
        }

        GameLevelSettlementNet gameLevelSettlementNet = GALMETOR.NetworkManager.Instance.GetMessageController<GameLevelSettlementNet>();
        // The callback only logs; the award value it receives is not used here.
        gameLevelSettlementNet.SendLevelData(GameData.levelMapType, levalData, new CallBack<int>((awardDiamond) =>
        {
            Debug.Log("关卡类型:" + GameData.levelMapType + " 结算上传成功");
        }));

        // The local save runs right after the send call, without waiting for its callback.
        UserData.playerLevelData.SavePlayerLevelDataToLocal();

        StartCoroutine(SetStarNumber(levalData.getStarNum));
    }

    /// <summary>
    /// Reveals the result in timed steps. With 3 stars and no record, the buttons appear after
    /// 0.3+0.25+3×0.35+0.4+0.4 = 2.4 s.
    /// </summary>
    IEnumerator SetStarNumber(int num)
    {
        //资源准备
        for (int i = 0; i < startsUIList.Count; i++)
        {
            startsUIList[i].SetActive(false);
        }

        yield return new WaitForSeconds(0.3f);
        uifx_jsjm01.SetActive(true);
        yield return new WaitForSeconds(0.25f);

        //弹出
        for (int i = 0; i < num; i++)
        {
            // Each star plays its own clip: "combo-01" for the first, "combo-02" for the second,
            // and so on.
            AudioManager.Instance.PlaySFX("combo-0" + (i + 1));
            startsUIList[i].SetActive(true);
            yield return new WaitForSeconds(0.35f);
        }
        yield return new WaitForSeconds(0.4f);

        info.SetActive(true);// 数据刷新

        // A record adds 0.2 s before the badge animation plays; otherwise the timer image shows at
        // once.
        if (isRecord_breaking)
        {
            yield return new WaitForSeconds(0.2f);
            record_breaking_Image_Anim.gameObject.SetActive(true);
            record_breaking_Image_Anim.PlayAnim("anim", record_breaking_Image_Anim.transform);
        }
        else
        {
            timer_Image.SetActive(true);
        }
        yield return new WaitForSeconds(0.4f);

        buttons.SetActive(true);

        // If GameData holds an unlocked item, a tip window opens once the buttons are up.
        if (GameData.unlockItem != null)
        {
            UIManager.Instance.OpenWindow<UnlockItemTipWindow>((win) =>
            {
                (win as UnlockItemTipWindow).Initialize(GameData.unlockItem);
            });
        }


        // The next-level button needs both a map entry for mapID + 1 and an unlocked top level
        // beyond this level's levelID.
        if (LevelMapController.Instance.GetMapLevelData(GameData.levelMapType, GameData.levelMapModelInfo.mapID + 1) != null &&
            UserData.playerLevelData.GetUnlockTopLevelData(GameData.levelMapType).levelID > levalData.levelID)
        {
            button_NextLevel.SetActive(true);
        }
        else
        {
            button_NextLevel.SetActive(false);
        }
    }

    public void Button_share()
    {
        AudioManager.Instance.PlaySFX("button");
        ShareSDKController.Instance.ShareGame();

    }

    /// <summary>
    /// Starts the following level in mission mode. It requests the next level's top owner data,
    /// fades, hides this window, and sets levelMapModelInfo to levelID + 1 before calling
    /// GameStart.
    /// </summary>
    public void Button_NextLevel()
    {

        PlayerLevelDataNet net = NetworkManager.Instance.GetMessageController<PlayerLevelDataNet>();
        net.GetPlayerLevelTopOwnerData(levalData.levelID + 1);

        CameraFade.Instance.FadeInToOut(0.3f, 0.3f, 0.3f,
        () =>
        {
            UIManager.Instance.HideWindow(this, () =>
            {
                GameData.levelMapModelInfo = LevelMapController.Instance.GetMapLevelData(GameData.levelMapType, levalData.levelID + 1);

                GameLogicManager.instance.currentGameModel = GameModel.missionModel;

                // While a guide is running, the touch window and level timer are skipped;
                // GameStart runs either way.
                if (!GuideService.getInstance().JudgeIsStartGuide())
                {
                    UIManager.Instance.OpenWindow<TouchControllUIWindow>();
                    GameLogicManager.instance.StartLevelTimer();
                }
                GameLogicManager.instance.GameStart();
            });
        });
    }

    /// <summary>
    /// Returns to the menus. It resumes play and hides this window; under the fade it switches to
    /// endless model and goes back to the main menu, then opens a follow-up window.
    /// </summary>
    public void Button_exit()
    {
        AudioManager.Instance.PlaySFX("button");
        GameLogicManager.instance.GamePlay();
        UIManager.Instance.HideWindow(this, () =>
        {
            //淡入淡出
            CameraFade.Instance.FadeInToOut(0.3f, 0.6f, 0.5f,
            () =>
            {

                GameLogicManager.instance.currentGameModel = GameModel.endlessModel;
                GameLogicManager.instance.backMainMenu();
                Debug.Log("levalData.levelID: " + levalData.levelID);
                Debug.Log("  GameData.levalShowUnlockFXData :" + GameData.levalShowUnlockFXData);
                Debug.Log("关卡ID： " + GameData.levelMapModelInfo.mapID + "  Config.unlockEndlessModelNeedPassLevel: " + unlockEndlessModelNeedPassLevelConf.value);

                // Hallowmas runs go back to the candle map. Other map types go to the level
                // chooser or to the one-time screens below.
                if (GameData.levelMapType == LevelMapType.HallowmasType)
                {
                    UIManager.Instance.OpenWindow<HallowmasWindow>();
                }
                else
                {
                    // With an unlock config value of 5, clearing mapID 4 opens ShowPlayModelWindow
                    // while the "isShowUnlockEndlessFX" flag is still 0.
                    if (GameData.levelMapModelInfo.mapID == unlockEndlessModelNeedPassLevelConf.value - 1 && PlayerPrefs.GetInt("isShowUnlockEndlessFX", 0) == 0)
                    {
                        UIManager.Instance.OpenWindow<ShowPlayModelWindow>();

                    }
                    else
                    {
                        UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
                    }

                    // The evaluate dialog opens once levelID reaches the configured level, and the
                    // PlayerPrefs flag stops it from showing again.
                    if (levalData.levelID >= showEvaluateDialogWindowLevelConf.value && PlayerPrefs.GetInt("IsShowEvaluateDialog", 0) == 0)
                    {
                        UIManager.Instance.OpenWindow<EvaluateDialogWindow>();
                        PlayerPrefs.SetInt("IsShowEvaluateDialog", 1);
                    }
                }

            });
        });
    }

    /// <summary>
    /// The base exit action takes the same path as the exit button.
    /// </summary>
    public override void Button_Exit()
    {
        Button_exit();
    }
}
