using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu of the endless mode: the best score, diamonds and stamina, a start button that starts
/// an endless run, and a back button (or the back key) that returns to the main menu.
/// </summary>
public class MainMenuWindow : UIWindowBase
{
    public Text highScoreText;
    public Text diamondText;
    public Text StaminaValue;

    public override void Initialize()
    {
        highScoreText.text = UserData.HighScore.ToString();
        UpdatePlayerInfo();
    }

    protected override void OnShowWindow()
    {
        GlobalEvent.AddEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
    }

    protected override void OnHideWindow()
    {
        GlobalEvent.RemoveEvent(EventEnum.UpdatePlayerInfo, UpdatePlayerInfo);
    }

    void UpdatePlayerInfo(params object[] objs)
    {
        diamondText.text = UserData.DiamondNumber.ToString();
        StaminaValue.text = UserData.Stamina.ToString();
    }

    //开始无尽模式
    public void Button_start()
    {
        StartRun(this, GameModel.endlessModel);
    }

    /// <summary>
    /// With the stamina for it, hides the window and starts a run of this model (endless or
    /// versus) behind a fade, with the run HUD.
    /// </summary>
    public static void StartRun(UIWindowBase from, GameModel model)
    {
        AudioManager.Instance.PlaySFX("button");
        if (!MonoSingleton<StaminaChangeController>.Instance.HaveStaminaToStartGame())
        {
            GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "nosTamina");
            return;
        }
        CameraFade.Instance.FadeIn(0.3f, () =>
        {
            UIManager.Instance.HideWindow(from, () =>
            {
                GameLogicManager.instance.currentGameModel = model;
                MapManager.instance.Init();
                GameLogicManager.instance.GameStart();
                UIManager.Instance.OpenWindow<TouchControllUIWindow>();
                CameraFade.Instance.FadeOut(0.2f, null);
            });
        });
    }

    //返回主界面
    public override void Button_Exit()
    {
        AudioManager.Instance.PlaySFX("button");
        UIManager.Instance.HideWindow(this, () =>
        {
            UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
        });
    }
}
