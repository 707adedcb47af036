using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of a versus run, opened when the hero dies in it or the run is left from the pause
/// panel: the distance and score of the run, and the opponent's result when the server pushed one
/// (PVPSettleAccountsRecevieNet). Its button returns to the main menu.
/// </summary>
public class PVPSettleAccountsWindow : UIWindowBase
{
    public Text resultText;
    public Text distanceText;
    public Text scoreText;

    public override void Initialize()
    {
        distanceText.text = GameData.MaxDistance + "m";
        scoreText.text = GameData.HighScore.ToString();

        // Without a result pushed by the server the run only shows its own.
        resultText.text = string.Empty;
        PVPSettleAccountsRecevieNet net = GALMETOR.NetworkManager.Instance.GetMessageController<PVPSettleAccountsRecevieNet>();
        Dictionary<string, object> data = net != null ? net.settleAccountsData : null;
        if (data != null && data.ContainsKey("result"))
        {
            resultText.text = data["result"].ToString();
        }
    }

    public override void Button_Exit()
    {
        AudioManager.Instance.PlaySFX("button");
        UIManager.Instance.HideWindow(this, () =>
        {
            GameLogicManager.instance.GamePlay();
            // The pause panel's exit has already left the run.
            if (GameLogicManager.instance.currentGameModel == GameModel.PVPModel)
            {
                GameLogicManager.instance.currentGameModel = GameModel.endlessModel;
                GameLogicManager.instance.backMainMenu();
            }
            UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
        });
    }
}
