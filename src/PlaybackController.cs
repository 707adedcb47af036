using System.Collections.Generic;
using GALMETOR;
using UnityEngine;

/// <summary>
/// Uploads the record of a run and loads the record of another player for a replay. An endless
/// record is kept under map type -1 (it belongs to no level map) and level 0.
/// </summary>
public class PlaybackController {
    static PlaybackController instance = null;

    public static PlaybackController Instance {
        get {
            if (instance == null) {
                instance = new PlaybackController();
            }
            return instance;
        }
    }

    /// <summary>
    /// A record as the server keeps it.
    /// </summary>
    [System.Serializable]
    public class RecordFile {
        public int characterID;
        public int levelID;
        public GameModel gameModel;     // endlessModel or missionModel: the run recorded
        public List<OperationRecord> operations;
        public List<MapRecord> maps;
    }

    /// <summary>
    /// Loads the record of player playerID on level levelID (a forest level: the level map shows
    /// the forest's record holders) and replays it; GameData.levelMapModelInfo must be that level
    /// (Button_playBack sets it).
    /// </summary>
    public void Initialize(string playerID, GameModel gameModel, int levelID) {
        if (!GameLogicManager.NetWorkStateCheck(true)) {
            return;
        }
        bool endless = gameModel == GameModel.endlessModel;
        NetworkManager.Instance.GetMessageController<PlaybackNet>().LoadRecord(playerID, endless ? -1 : (int)LevelMapType.TraditionalForest, endless ? 0 : levelID, (record) => {
            if (record == null) {
                Debug.Log("PlaybackController: no record of " + playerID);
            } else {
                Play(record);
            }
        });
    }

    /// <summary>
    /// Uploads the recording of the run that has just ended, as the player's record of the level
    /// played (GameData.levelMapModelInfo) or of the endless mode.
    /// </summary>
    public void SaveAndSendData(GameModel gameModel) {
        bool endless = gameModel == GameModel.endlessModel;
        int levelID = endless ? 0 : GameData.levelMapModelInfo.mapID;
        NetworkManager.Instance.GetMessageController<PlaybackNet>().UploadRecord(endless ? -1 : (int)GameData.levelMapType, levelID, Save(gameModel, levelID));
    }

    /// <summary>
    /// The recording (PlayerbackService) as a record file.
    /// </summary>
    public string Save(GameModel gameModel, int levelID) {
        PlayerbackService service = PlayerbackService.getInstance();
        return JsonUtility.ToJson(new RecordFile { characterID = service.characterID, levelID = levelID, gameModel = gameModel, operations = service.operationRecords, maps = service.mapRecords });
    }

    /// <summary>
    /// Loads a record file into PlayerbackService and replays it with the HUD (its buttons hidden).
    /// </summary>
    public void Play(string record) {
        RecordFile file = JsonUtility.FromJson<RecordFile>(record);
        PlayerbackService.getInstance().LoadRecord(file.characterID, file.operations, file.maps);
        GlobalEvent.DispatchEvent(EventEnum.RecordFileReceiveSuccess);
        GameLogicManager.instance.currentGameModel = file.gameModel == GameModel.endlessModel ? GameModel.playRecord_endless : GameModel.playRecord_mission;
        GameLogicManager.instance.GameStart();
        UIManager.Instance.OpenWindow<TouchControllUIWindow>();
    }
}
