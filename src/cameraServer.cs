using UnityEngine;

/// <summary>
/// The game camera (Camera.main): follows the hero, a little ahead of him, and changes its size
/// (larger in a mad run).
/// </summary>
public class cameraServer : MonoBehaviour {
    static cameraServer s_instance = null;

    public static cameraServer instance {
        get {
            if (s_instance == null) {
                GameObject obj = Camera.main != null ? Camera.main.gameObject : new GameObject("cameraServer");
                s_instance = obj.GetComponent<cameraServer>();
                if (s_instance == null) {
                    s_instance = obj.AddComponent<cameraServer>();
                }
            }
            return s_instance;
        }
    }

    public float skewingX = 300;            // 玩家在镜头中心左边的距离
    public float lowSize = 640;
    public float highSize = 800;
    public float followSpeed = 5;
    public float sizeSpeed = 2;

    private float targetSize = 640;
    private bool isSnap = true;

    void Awake() {
        s_instance = this;
    }

    /// <summary>
    /// Puts the camera back to its start offset: on the hero at once, not eased.
    /// </summary>
    public static void InitCameraSkewing() {
        instance.isSnap = true;
        instance.Follow(1);
    }

    public void ToLowGameCameraSize() {
        targetSize = lowSize;
    }

    public void ToHighGameCameraSize() {
        targetSize = highSize;
    }

    /// <summary>
    /// Half the width of the camera's view in world units.
    /// </summary>
    public float getWidth() {
        Camera cam = Camera.main;
        float size = cam != null ? cam.orthographicSize : lowSize;
        return (float)Screen.width / (float)Screen.height * size;
    }

    void LateUpdate() {
        Follow(Mathf.Clamp01(followSpeed * Time.deltaTime));
    }

    void Follow(float blend) {
        Camera cam = Camera.main;
        GameLogicManager logic = GameLogicManager.instance;
        if (cam == null || logic == null || logic.player == null) {
            return;
        }
        if (isSnap) {
            blend = 1;
            cam.orthographicSize = targetSize;
            isSnap = false;
        } else {
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetSize, Mathf.Clamp01(sizeSpeed * Time.deltaTime));
        }
        float size = cam.orthographicSize;
        Vector3 heroPos = logic.player.transform.position;
        float top = Player.GetTopBoundary();
        Vector3 target = new Vector3(heroPos.x + skewingX, Mathf.Clamp(heroPos.y, size, Mathf.Max(size, top + 200 - size)), cam.transform.position.z);
        cam.transform.position = Vector3.Lerp(cam.transform.position, target, blend);
    }
}
