/// <summary>
/// Uploads the record of a run and loads the record of another player for a replay.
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
    /// Loads the record of player playerID on level levelID.
    /// </summary>
    public void Initialize(string playerID, GameModel gameModel, int levelID) {
    }

    public void SaveAndSendData(GameModel gameModel) {
    }
}
