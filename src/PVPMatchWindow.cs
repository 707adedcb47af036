using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start of a versus run: the start button starts it at once, and the hero races the monster
/// until it catches him.
/// </summary>
public class PVPMatchWindow : UIWindowBase
{
    public Text StaminaValue;

    public override void Initialize()
    {
        StaminaValue.text = UserData.Stamina.ToString();
    }

    public void Button_start()
    {
        MainMenuWindow.StartRun(this, GameModel.PVPModel);
    }

    public override void Button_Exit()
    {
        AudioManager.Instance.PlaySFX("button");
        UIManager.Instance.HideWindow(this, () =>
        {
            UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
        });
    }
}
