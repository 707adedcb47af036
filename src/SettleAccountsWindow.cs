using GALMETOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of an endless run, opened when the run is left after death: score, distance, coins and
/// diamonds of the run. Opening it settles the run once (GameLogicManager.EndlessSettleAccounts
/// keeps a new high score and adds the diamonds); its button returns to MainMenuWindow.
/// </summary>
public class SettleAccountsWindow : UIWindowBase
{
    public Text scoreText;
    public Text distanceText;
    public Text coinText;
    public Text diamondText;
    public Text highScoreText;
    public GameObject newRecordObj;     //新纪录

    bool isSettled;

    public override void Initialize()
    {
        // A re-open while shown must not add the diamonds twice.
        if (isSettled)
        {
            return;
        }
        isSettled = true;

        newRecordObj.SetActive(GameData.HighScore > UserData.HighScore);
        scoreText.text = GameData.HighScore.ToString();
        distanceText.text = GameData.MaxDistance + "m";
        coinText.text = GameData.GetCoinNum.ToString();
        diamondText.text = "+" + GameData.GetDiamondNum;

        //结算：最高分、钻石
        GameLogicManager.instance.EndlessSettleAccounts();
        if (UserData.IsLoginSucess) {
            NetworkManager.Instance.GetMessageController<GameLevelSettlementNet>().SendEndlessData(GameData.HighScore, GameData.GetDiamondNum);
        }
        highScoreText.text = UserData.HighScore.ToString();
        GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerInfo);
    }

    protected override void OnHideWindow()
    {
        isSettled = false;
    }

    //返回无尽模式主界面
    public override void Button_Exit()
    {
        AudioManager.Instance.PlaySFX("button");
        UIManager.Instance.HideWindow(this, () =>
        {
            GameLogicManager.instance.GamePlay();
            GameLogicManager.instance.currentGameModel = GameModel.endlessModel;
            GameLogicManager.instance.backMainMenu();
            UIManager.Instance.OpenWindow<MainMenuWindow>();
        });
    }
}
