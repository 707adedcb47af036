using UnityEngine;

/// <summary>
/// One head icon or role of a choice window: its icon, a lock while the part is locked and a mark
/// on the one in use. Clicking a locked item does nothing.
/// </summary>
public class PlayerPartItem : HallowmasNoticeItem {
    public GameObject lockObj;
    public GameObject chooseObj;
    public int id;

    PlayerPartWindow win;

    public void Initialize(PlayerPartType type, int useID, PlayerPartWindow win) {
        this.win = win;
        lockObj.SetActive(!Singleton<PlayerPartUnlockDataController>.Instance.IsUnlock(type, id));
        chooseObj.SetActive(id == useID);
    }

    public void Button_click() {
        if (!lockObj.activeSelf) {
            AudioManager.Instance.PlaySFX("button");
            win.ChooseItem(id);
        }
    }
}
