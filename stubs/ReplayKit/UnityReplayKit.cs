// Stand-in for the iOS ReplayKit plug-in (UnityReplayKit): ReplayKit is not available on this
// machine, so every request that would record or broadcast fails, on a later frame, through its
// *Failed event with a ReplayKitError saying so.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public class UnityReplayKit
{
    public class ReplayKitError
    {
        public readonly int Code;
        public readonly string Message;

        public ReplayKitError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public override string ToString() { return "ReplayKitError " + Code + ": " + Message; }
    }

    public static readonly UnityReplayKit Instance = new UnityReplayKit();

    /// <summary>No ReplayKit here.</summary>
    public bool IsReplayKitAvailable { get { return false; } }
    public bool UseMicrophone { get; set; }

    // Recording.
    public event Action PreStart;
    public event Action Started;
    public event Action<ReplayKitError> StartFailed;
    public event Action PreStop;
    public event Action Stopped;
    public event Action<ReplayKitError> StopFailed;
    public event Action PreShowPreview;
    public event Action PreviewCompleted;
    public event Action PreDiscard;
    public event Action Discarded;

    // Broadcasting.
    public event Action BroadcastServiceSelected;
    public event Action<ReplayKitError> BroadcastServiceSelectionFailed;
    public event Action BroadcastStarted;
    public event Action<ReplayKitError> BroadcastStartFailed;
    public event Action BroadcastStopped;
    public event Action<ReplayKitError> BroadcastStopFailed;
    public event Action BroadcastFinished;
    public event Action<ReplayKitError> BroadcastFinishFailed;

    const int NotAvailable = 1;

    UnityReplayKit() { }

    /// <summary>
    /// In this stub every recording or broadcast request ends in its failed event with code
    /// NotAvailable on a later frame, whereas ReplayKit on a supported iOS device would go on to
    /// record or broadcast.
    /// </summary>
    void Fail(string request, Func<Action<ReplayKitError>> handler)
    {
        var error = new ReplayKitError(NotAvailable, "ReplayKit is not available on this device");
        Debug.Log("[ReplayKit] " + request + ": " + error.Message);
        Engine.RunLater(() =>
        {
            var h = handler();
            if (h != null) h(error);
        });
    }

    public void StartRecording() { Fail("StartRecording", () => StartFailed); }
    public void StopRecordingAndShowPreview() { Fail("StopRecordingAndShowPreview", () => StopFailed); }
    public void SelectBroadcastingService() { Fail("SelectBroadcastingService", () => BroadcastServiceSelectionFailed); }
    public void StartBroadcast() { Fail("StartBroadcast", () => BroadcastStartFailed); }
    public void StopBroadcast() { Fail("StopBroadcast", () => BroadcastStopFailed); }

    /// <summary>Nothing was recorded, so there is nothing to discard.</summary>
    public void Discard()
    {
        Debug.Log("[ReplayKit] Discard: no recording");
    }
}
