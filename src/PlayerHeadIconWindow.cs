using GALMETOR;
using UnityEngine;

/// <summary>
/// Choice of the head icon among the unlocked ones. The one in use is kept in PlayerPrefs under
/// "HeadIconUse", told to the server (as at login) and shown by the main menu's avatar.
/// </summary>
public class PlayerHeadIconWindow : PlayerPartWindow {
    protected override void OnAwake() {
        foreach (PlayerHeadIconConfig conf in ConfigDataManager.GetConfig<PlayerHeadIconConfig>()) {
            AddItem(conf.id).Init(conf);
        }
    }

    public override void Initialize() {
        ShowItems(PlayerPartType.Head, PlayerPrefs.GetInt("HeadIconUse", 0));
    }

    public override void ChooseItem(int id) {
        PlayerPrefs.SetInt("HeadIconUse", id);
        Initialize();
        NetworkManager.Instance.GetMessageController<PlayerHeadIconNet>().UseHeadIcon(id, null);
        UIManager.Instance.GetUIWindowInCache<ShowPlayModelWindow>().SetPlayerIcon();
    }
}
