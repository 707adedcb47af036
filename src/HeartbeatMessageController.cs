using UnityEngine;
using GALMETOR;

/// <summary>
/// Sends the heartbeat that keeps the server connection alive: one message every few seconds
/// while it runs and the game is connected (NetworkManager.Update ticks it each frame).
/// </summary>
public class HeartbeatMessageController : NetWorkSendReceiveBase {
    public const int HeartbeatCode = 0x04;
    const float Interval = 5f;

    bool isRun;
    float nextBeatTime;

    public static HeartbeatMessageController Instance {
        get { return NetworkManager.Instance.GetMessageController<HeartbeatMessageController>(); }
    }

    public override int[] MessageCodes {
        get { return new int[] { HeartbeatCode }; }
    }

    public void StartRun() {
        isRun = true;
        nextBeatTime = Time.unscaledTime + Interval;
    }

    public void Stop() {
        if (isRun) {
            Debug.Log("Heartbeat stopped");
        }
        isRun = false;
    }

    public void Tick() {
        if (!isRun || Time.unscaledTime < nextBeatTime) {
            return;
        }
        nextBeatTime = Time.unscaledTime + Interval;
        if (NetworkManager.Instance.networkState == NetworkState.ConnectSucess) {
            SendMessage(NewMessage(HeartbeatCode));
        }
    }
}
