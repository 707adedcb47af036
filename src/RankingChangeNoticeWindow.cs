using GALMETOR;
using UnityEngine.UI;

/// <summary>
/// Tells the player that a record holder changed: somebody beat the player's record, or the
/// player beat somebody's.
/// </summary>
public class RankingChangeNoticeWindow : UIWindowBase {
    public Text content;

    public static void StartShowNotice(RankingChangeNoticeData data) {
        UIManager.Instance.OpenWindow<RankingChangeNoticeWindow>((win) => {
            ((RankingChangeNoticeWindow)win).Show(data);
        });
    }

    void Show(RankingChangeNoticeData data) {
        string level = "level " + (data.missionID + 1) + " (" + (LevelMapType)data.missionType + ")";
        if (data.isBeatMe) {
            content.text = data.playerNickName + " beat your record on " + level + ": " + Utils.GetTimeFormat(data.time) + ", rank " + data.rank;
        } else {
            content.text = "You beat " + data.playerNickName + " on " + level + ": " + Utils.GetTimeFormat(data.time) + ", rank " + data.rank;
        }
    }
}
