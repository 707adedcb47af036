using UnityEngine;

namespace GALMETOR {
    /// <summary>
    /// Runs NetworkManager.Update once a frame, so that what the receive thread got is handled on
    /// the main thread, in the game's frame. NetworkManager.Initialize adds it.
    /// </summary>
    public class NetworkMessagePump : MonoBehaviour {
        void Update() {
            NetworkManager.Instance.Update();
        }
    }
}
