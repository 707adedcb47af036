/*
 * Turns a pushed ranking-change message (code 0x41) into a RankingChangeNoticeData by copying each
 * field under its own key, logs the player and mission, and hands the notice to
 * RankingChangeNoticeWindow.StartShowNotice for display.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the ranking changes pushed by the server and shows them.
/// </summary>
public class RankingChangeNoticeReceiveNet : NetWorkSendReceiveBase {
    public const int RankingChangeCode = 0x41;

    /// <summary>
    /// Registers this receiver for that single push code, building a new array on every read.
    /// </summary>
    public override int[] MessageCodes {
        get { return new int[] { RankingChangeCode }; }
    }

    protected override void OnPush(Dictionary<string, object> message) {
        RankingChangeNoticeData notice = new RankingChangeNoticeData();
        notice.noticeType = GetInt(message, "noticeType");
        notice.ID = GetString(message, "ID");
        notice.playerNickName = GetString(message, "playerNickName");
        notice.isBeatMe = GetBool(message, "isBeatMe");
        notice.rank = GetInt(message, "rank");
        notice.Score = GetInt(message, "Score");
        notice.missionType = GetInt(message, "missionType");
        notice.missionID = GetInt(message, "missionID");
        notice.time = GetInt(message, "time");
        Debug.Log("RankingChangeNotice: " + notice.playerNickName + " level " + notice.missionID);
        RankingChangeNoticeWindow.StartShowNotice(notice);
    }
}
