using UnityEngine;

/// <summary>
/// Lets the player choose the touch layout of the run (UserData.operationModle) the first time the
/// game starts; the choice is kept.
/// </summary>
public class ControlModelChooseWindow : UIWindowBase {
    public static void CheckIsOpenControlModelChooseWindow() {
        if (PlayerPrefs.HasKey("operationModle")) {
            UserData.operationModle = PlayerPrefs.GetInt("operationModle");
        } else {
            UIManager.Instance.OpenWindow<ControlModelChooseWindow>();
        }
    }

    public void Button_Choose(int model) {
        AudioManager.Instance.PlaySFX("button");
        UserData.operationModle = model;
        PlayerPrefs.SetInt("operationModle", model);
        UIManager.Instance.HideWindow(this);
    }

    public override void Button_Exit() {
        Button_Choose(UserData.operationModle);
    }
}
