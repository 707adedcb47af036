/*
 * This code keeps the player's level progress in step with the server. The four codes are
 * registered with the base class. Requests are built by NewMessage from alternating keys and
 * values, and each reply is handled in the callback passed to Request. Results go into
 * UserData.playerLevelData. Level lists are exchanged through ToMessage and ToLevelData, which use
 * the same six keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's level progress and the record holders of the levels.
/// </summary>
public class PlayerLevelDataNet : NetWorkSendReceiveBase {
    public const int LevelDataCode = 0x10, UploadLevelDataCode = 0x11, TopOwnerCode = 0x12, UnlockLevelCode = 0x13;

    public override int[] MessageCodes {
        get { return new int[] { LevelDataCode, UploadLevelDataCode, TopOwnerCode, UnlockLevelCode }; }
    }

    public void GetPlayerLevelData() {
        GetLevelData(LevelMapType.TraditionalForest);
    }

    public void GetPlayerHallowmasLevelData() {
        GetLevelData(LevelMapType.HallowmasType);
    }

    /// <summary>
    /// Takes the server's results where they are better, sends back the local results that the
    /// server lacks, saves and dispatches UpdatePlayerLevelData.
    /// </summary>
    void GetLevelData(LevelMapType mapType) {
        // The map type travels as its enum number.
        Request(NewMessage(LevelDataCode, "mapType", (int)mapType), (reply) => {
            List<LevelData> localList;
            // A failed reply, or a map with no local list, ends the handling here, with nothing
            // merged, saved or dispatched.
            if (!IsOK(reply) || !UserData.playerLevelData.playerlevelMes.TryGetValue(mapType, out localList)) {
                return;
            }
            List<LevelData> serverList = new List<LevelData>();
            foreach (object item in GetList(reply, "levels")) {
                serverList.Add(ToLevelData(item as Dictionary<string, object>));
            }
            List<object> lacking = new List<object>();
            // Every unlocked entry of the list that MixLevelDatas returns is uploaded; locked
            // entries are never sent.
            foreach (LevelData data in UserData.playerLevelData.MixLevelDatas(localList, serverList)) {
                if (!data.isLock) {
                    lacking.Add(ToMessage(data));
                }
            }
            if (lacking.Count > 0) {
                // The upload is sent without waiting for a reply.
                SendMessage(NewMessage(UploadLevelDataCode, "mapType", (int)mapType, "levels", lacking));
            }
            // Saving and the event happen on every accepted reply, even when nothing was uploaded.
            UserData.playerLevelData.SavePlayerLevelDataToLocal();
            GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerLevelData);
        });
    }

    /// <summary>
    /// Sets UserData.playerLevelData.LevelHighScorePlayer: the record holder of the level, or
    /// null when nobody holds it. The record holder is shown by the forest level chooser only.
    /// </summary>
    public void GetPlayerLevelTopOwnerData(int levelID) {
        Request(NewMessage(TopOwnerCode, "mapType", (int)LevelMapType.TraditionalForest, "levelID", levelID), (reply) => {
            Dictionary<string, object> holder = null;
            // A failed reply or a missing holder sets the record holder to null, which clears any
            // earlier one.
            if (IsOK(reply) && reply.ContainsKey("holder")) {
                holder = reply["holder"] as Dictionary<string, object>;
            }
            LevelHighScorePlayer player = null;
            if (holder != null) {
                player = new LevelHighScorePlayer();
                player.id = GetString(holder, "id");
                player.levelID = levelID;
                player.nickName = GetString(holder, "nickName");
                player.headIcon = GetString(holder, "headIcon");
                player.timeCost = GetInt(holder, "timeCost");
            }
            UserData.playerLevelData.LevelHighScorePlayer = player;
        });
    }

    /// <summary>
    /// Pays the unlock of a forest level; the diamonds become the server's count.
    /// </summary>
    public void PlayerUnlockLevel(int levelID, int costDiamondNum) {
        Request(NewMessage(UnlockLevelCode, "mapType", (int)LevelMapType.TraditionalForest, "levelID", levelID, "cost", costDiamondNum), (reply) => {
            // The diamond count is taken from every reply, before the refusal check.
            TakeServerDiamonds(reply);
            // Only an explicit refusal shows the hint; a null reply shows nothing.
            if (reply != null && !IsOK(reply)) {
                Debug.Log("PlayerUnlockLevel refused: " + GetString(reply, "error"));
                GlobalEvent.DispatchEvent(EventEnum.ShowSmallHintDialog, "unlockLevelFail");
            }
        });
    }

    /// <summary>
    /// The keys match the ones ToLevelData reads, so passing a result of ToMessage through
    /// ToLevelData gives back the same six fields.
    /// </summary>
    public static Dictionary<string, object> ToMessage(LevelData data) {
        Dictionary<string, object> item = new Dictionary<string, object>();
        item.Add("levelID", data.levelID);
        item.Add("isLock", data.isLock);
        item.Add("isPass", data.isPass);
        item.Add("getStarNum", data.getStarNum);
        item.Add("useTime", data.useTime);
        item.Add("getPoint", data.getPoint);
        return item;
    }

    public static LevelData ToLevelData(Dictionary<string, object> item) {
        LevelData data = new LevelData();
        data.levelID = GetInt(item, "levelID");
        data.isLock = GetBool(item, "isLock");
        data.isPass = GetBool(item, "isPass");
        data.getStarNum = GetInt(item, "getStarNum");
        data.useTime = GetInt(item, "useTime");
        data.getPoint = GetInt(item, "getPoint");
        return data;
    }
}
