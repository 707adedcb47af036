using UnityEngine;

/// <summary>
/// The role window: choice of the character among the unlocked ones, saved where
/// MultiplayerObjectManager.GetSavePlayerID reads it. The main menu, which hides while it is open,
/// comes back when it closes.
/// </summary>
public class RoleChangeWindow : PlayerPartWindow {
    protected override void OnAwake() {
        foreach (PlayerSkinInfoConfig conf in ConfigDataManager.GetConfig<PlayerSkinInfoConfig>()) {
            AddItem(conf.id).Init(conf);
        }
    }

    public override void Initialize() {
        ShowItems(PlayerPartType.RoleSkin, MultiplayerObjectManager.GetSavePlayerID());
    }

    /// <summary>
    /// The way back to the main menu puts the saved character in place of the current one.
    /// </summary>
    public override void ChooseItem(int id) {
        PlayerPrefs.SetInt(MultiplayerObjectManager.SaveKey, id);
        Initialize();
        GameLogicManager.instance.backMainMenu();
    }

    public override void Button_Exit() {
        UIManager.Instance.HideWindow(this, () => {
            UIManager.Instance.OpenWindow<ShowPlayModelWindow>();
        });
    }
}
