/*
 * Runs the pause panel of the touch HUD. While enabled it shows diamonds, stamina and the stamina
 * recovery timer from global events. Its buttons resume, restart or leave the run. It uses the
 * cached TouchControllUIWindow fetched in Start to switch that window's normal and pause panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchControll_PauseUI : MonoBehaviour
{
    public Text tiLiValue;
    public Text timer;
    public Text showDiamondNumberText;		//显示钻石数量

    public GameObject normal;
    public GameObject end;

    /// <summary>
    /// Assigned in Start; Button_play and Button_exit dereference it.
    /// </summary>
    TouchControllUIWindow win;

    void Start()
    {
        win = UIManager.Instance.GetUIWindowInCache<TouchControllUIWindow>();
    }


    void OnEnable()
    {
        // Diamonds are filled at once on enable, while stamina and its timer change only when
        // their events arrive.
        this.UpdatePlayerInfo();

        GlobalEvent.AddEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
    }

    void OnDisable()
    {
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStamina, UpdatePlayerStamina);
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerStaminaRecoverTimer, UpdatePlayerStaminaRecoverTimer);
    }

    void UpdatePlayerInfo(params object[] objs)
    {
        showDiamondNumberText.text = UserData.DiamondNumber.ToString();
    }

    public void RecordPlayStaetShow(bool isEndPlayBack)
    {
        // Exactly one of the two sub-panels is shown.
        normal.SetActive(!isEndPlayBack);
        end.SetActive(isEndPlayBack);
    }

    void UpdatePlayerStamina(params object[] pars)
    {
        // The stamina and timer labels are null-checked before use.
        if (tiLiValue)
        {
            tiLiValue.text = pars[0].ToString();
        }
    }

    void UpdatePlayerStaminaRecoverTimer(params object[] pars)
    {
        if (timer)
        {
            timer.text = pars[0].ToString();
        }
    }

    public void Button_play()  //继续游戏  
    {
        AudioManager.Instance.PlaySFX("button");

        // Reverses the panel swap done by the HUD's Button_pause.
        win.normal.SetActive(true);
        win.pause.gameObject.SetActive(false);

        // Resumes the game.
        GameLogicManager.instance.GamePlay();
    }

    public void Button_replay()  //重新开始游戏
    {
        AudioManager.Instance.PlaySFX("button");

        // Replay is refused in PVP and when stamina is short, each with its own hint key.
        // Otherwise the map and game are reset inside the fade callback.
        if (GameLogicManager.instance.currentGameModel == GameModel.PVPModel)
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "PVPNoReplay");
            return;
        }

        if (!MonoSingleton<StaminaChangeController>.Instance.HaveStaminaToStartGame())
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "nosTamina");
            return;
        }

        CameraFade.Instance.FadeInToOut(0.6f, 0f, 0.5f, delegate
        {
            MapManager.instance.Init();
            GameLogicManager.instance.GameStart();

            // Mission modes restart the level timer. Other modes dispatch ShowMonstorTips false,
            // which the HUD's handler uses to clear its mad-run tip.
            if (GameLogicManager.instance.currentGameModel == GameModel.missionModel || GameLogicManager.instance.currentGameModel == GameModel.playRecord_mission)
            {
                if (GameData.dataEyeLastDie)
                {
                    DCEvent.onEvent(GameData.levelMapModelInfo.mapID + " 失败后重新游戏按钮点击");
                    SDKManager.Instance.LogEvent("失败后重新游戏按钮点击", GameData.levelMapModelInfo.mapID.ToString());
                }

                GameLogicManager.instance.StartLevelTimer();
            }
            else
            {
                GlobalEvent.DispatchEvent(EventEnum.ShowMonstorTips, false);
            }

            // The HUD is reopened unless a guide starts.
            if (!GuideService.getInstance().JudgeIsStartGuide())
            {
                UIManager.Instance.OpenWindow<TouchControllUIWindow>();
            }
        }, null);
    }

    public void Button_exit() //暂停窗口上返回按钮 
    {
        AudioManager.Instance.PlaySFX("button");

        // Stops the level timer before the window hides.
        GameLogicManager.instance.StopLevelTime();

        UIManager.Instance.HideWindow(win, delegate
        {
            CameraFade.Instance.FadeInToOut(0.6f, 0f, 0.5f, delegate
            {
                GameLogicManager.instance.GamePlay();

                // Saves the mode before it is overwritten with endlessModel, because the saved
                // mode picks the next window: endless goes to the main menu, missions to a level
                // chooser, and anything else to the PVP settlement window.
                GameModel tempModel = GameLogicManager.instance.currentGameModel;

                GameLogicManager.instance.currentGameModel = GameModel.endlessModel;

                GameLogicManager.instance.backMainMenu();

                if (tempModel == GameModel.endlessModel || tempModel == GameModel.playRecord_endless)
                {
                    UIManager.Instance.OpenWindow<MainMenuWindow>();
                }
                else if (tempModel == GameModel.missionModel || tempModel == GameModel.playRecord_mission)
                {
                    GameData.isCheckHeightResult = true;
                    if (GameData.levelMapType == LevelMapType.TraditionalForest)
                    {
                        UIManager.Instance.OpenWindow<GameLevelChooseWindow>();
                    }
                    else
                    {
                        UIManager.Instance.OpenWindow<HallowmasWindow>();
                    }
                }
                else
                {
                    UIManager.Instance.OpenWindow<PVPSettleAccountsWindow>();
                }
            }, null);
        });
    }
}
