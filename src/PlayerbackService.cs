using System.Collections.Generic;

/// <summary>
/// Records the operations and maps of a run, and plays them back in a replay. A recording holds
/// the player's operations (each with the player's state, GameLogicManager.saveState) in time
/// order, the map segments in the order they were built, and the character. Playback hands the
/// operations out in order, each once, when the replay clock reaches them.
/// </summary>
public class PlayerbackService {
    static PlayerbackService instance = null;

    public int characterID;     // character of the record being recorded or played
    public bool isRecording;
    public List<OperationRecord> operationRecords = new List<OperationRecord>();
    public List<MapRecord> mapRecords = new List<MapRecord>();

    private int operationIndex;
    private int mapIndex;

    public static PlayerbackService getInstance() {
        if (instance == null) {
            instance = new PlayerbackService();
        }
        return instance;
    }

    /// <summary>
    /// Clears the record and starts recording with the player's character.
    /// </summary>
    public void startRecord() {
        operationRecords.Clear();
        mapRecords.Clear();
        characterID = UserData.characterID;
        operationIndex = 0;
        mapIndex = 0;
        isRecording = true;
    }

    /// <summary>
    /// Stops recording and plays the loaded record from its start.
    /// </summary>
    public void startPlayRecord() {
        isRecording = false;
        operationIndex = 0;
        mapIndex = 0;
    }

    /// <summary>
    /// Loads a record to play (a received replay): it replaces the one held.
    /// </summary>
    public void LoadRecord(int character, List<OperationRecord> operations, List<MapRecord> maps) {
        isRecording = false;
        characterID = character;
        operationRecords = operations != null ? new List<OperationRecord>(operations) : new List<OperationRecord>();
        mapRecords = maps != null ? new List<MapRecord>(maps) : new List<MapRecord>();
        operationIndex = 0;
        mapIndex = 0;
    }

    public void addOperationRecord(OperaType type) {
        if (!isRecording || GameLogicManager.instance == null) {
            return;
        }
        operationRecords.Add(GameLogicManager.instance.saveState(type));
    }

    public void addMapRecord(MapRecord record) {
        if (!isRecording || record == null) {
            return;
        }
        mapRecords.Add(record);
    }

    /// <summary>
    /// The next recorded operation due by time (taken: each is handed out once, in order), or
    /// null.
    /// </summary>
    public OperationRecord loadOneOperationRecord(float time) {
        OperationRecord record = loadOneOperationRecordBYAhead(time);
        if (record != null) {
            operationIndex++;
        }
        return record;
    }

    /// <summary>
    /// The next recorded operation due by time, without taking it (the same object until it is
    /// taken), or null.
    /// </summary>
    public OperationRecord loadOneOperationRecordBYAhead(float time) {
        if (isRecording || operationIndex >= operationRecords.Count) {
            return null;
        }
        OperationRecord record = operationRecords[operationIndex];
        return record.currentTime <= time ? record : null;
    }

    /// <summary>
    /// The next recorded map segment, in order, or null at the end.
    /// </summary>
    public MapRecord loadOneMapRecord() {
        if (isRecording || mapIndex >= mapRecords.Count) {
            return null;
        }
        return mapRecords[mapIndex++];
    }
}
