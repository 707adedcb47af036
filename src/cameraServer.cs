using UnityEngine;

/// <summary>
/// The game camera: follows the hero and changes its size.
/// </summary>
public class cameraServer : MonoBehaviour {
    static cameraServer s_instance = null;

    public static cameraServer instance {
        get {
            if (s_instance == null) {
                GameObject obj = new GameObject("cameraServer");
                s_instance = obj.AddComponent<cameraServer>();
            }
            return s_instance;
        }
    }

    void Awake() {
        s_instance = this;
    }

    /// <summary>
    /// Puts the camera back to its start offset.
    /// </summary>
    public static void InitCameraSkewing() {
    }

    public void ToLowGameCameraSize() {
    }

    public void ToHighGameCameraSize() {
    }

    /// <summary>
    /// Width of the camera's view in world units.
    /// </summary>
    public float getWidth() {
        return 0;
    }
}
