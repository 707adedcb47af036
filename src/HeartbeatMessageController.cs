/// <summary>
/// Sends the heartbeat that keeps the server connection alive.
/// </summary>
public class HeartbeatMessageController {
    static HeartbeatMessageController instance = null;

    public static HeartbeatMessageController Instance {
        get {
            if (instance == null) {
                instance = new HeartbeatMessageController();
            }
            return instance;
        }
    }

    public void StartRun() {
    }

    public void Stop() {
    }
}
