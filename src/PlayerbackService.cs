/// <summary>
/// Records the operations and maps of a run, and plays them back in a replay.
/// </summary>
public class PlayerbackService {
    static PlayerbackService instance = null;

    public int characterID;     // character of the record being played

    public static PlayerbackService getInstance() {
        if (instance == null) {
            instance = new PlayerbackService();
        }
        return instance;
    }

    public void startRecord() {
    }

    public void startPlayRecord() {
    }

    public void addOperationRecord(OperaType type) {
    }

    public void addMapRecord(MapRecord record) {
    }

    /// <summary>
    /// The next recorded operation due at time, or null.
    /// </summary>
    public OperationRecord loadOneOperationRecord(float time) {
        return null;
    }

    /// <summary>
    /// The next recorded operation due by time, without taking it.
    /// </summary>
    public OperationRecord loadOneOperationRecordBYAhead(float time) {
        return null;
    }

    public MapRecord loadOneMapRecord() {
        return null;
    }
}
