using UnityEngine;

/// <summary>
/// The hero: shoots the rope, reels it in and out, swings and lets go. World units are pixels.
/// The hero moves only by the rope: while hanging it swings as a pendulum around the rope point
/// (gravity plus the rope constraint on the Rigidbody2D velocity, in FixedUpdate).
/// </summary>
public class Player : MonoBehaviour {
    public const float c_gravityScale = 60;         // 与Throw的路径预估一致(9.81*60 = 588.6像素/秒²)
    public const float c_ropeAngle = 60;            // 绳子发射角度(与水平方向)
    public const float c_ropeMaxLength = 1400;      // 绳子能钩住地图块的最大长度
    public const float c_ropeMinLength = 300;       // 收绳的最短长度
    public const float c_ropeSpeed = 200;           // 收放绳速度(像素/秒)
    public const float c_swingForce = 400;          // 摆动推力(像素/秒²)
    public const float c_maxSpeed = 1600;           // 最大速度
    public const float c_quicknessRate = 1.5f;      // 加速道具的倍数
    public const float c_protectTime = 2.5f;        // 复活后的保护时间
    public const float c_ceilingSpace = 60;         // 玩家离上边界的最小距离

    public Rigidbody2D rigidBody2D;
    public PropService m_propService = new PropService();
    public bool isLive = true;
    public bool isStartState = true;       // still at the start point, before the first action

    [HideInInspector]
    public bool isHanging;                  // 绳子是否钩住
    [HideInInspector]
    public Vector2 ropePoint;               // 绳子钩住的点
    [HideInInspector]
    public float ropeLength;

    private int ropeMove;                   // -1 收绳, 1 放绳, 0 不动
    private lineForceDir swingDir = lineForceDir.stop;
    private float protectTimer;
    private Vector3 safePos;                // 复活的位置

    void Awake() {
        GlobalEvent.AddEvent(EventEnum.PlayerResurgence, OnResurgence);
    }

    void OnDestroy() {
        GlobalEvent.RemoveEvent(EventEnum.PlayerResurgence, OnResurgence);
    }

    void OnResurgence(params object[] args) {
        if (!isLive) {
            setResurgence();
        }
    }

    void Update() {
        m_propService.Update(Time.deltaTime);
        if (protectTimer > 0) {
            protectTimer -= Time.deltaTime;
        }
    }

    void FixedUpdate() {
        if (!isLive || isStartState) {
            return;
        }
        // Throw吸住玩家时(运动学模式)绳子断开
        if (rigidBody2D.isKinematic) {
            isHanging = false;
            rigidBody2D.velocity = Vector2.zero;
            return;
        }
        if (isHanging) {
            RopeLogic(Time.fixedDeltaTime);
        }
        // 地图上边界挡住玩家
        float top = GetTopBoundary() - c_ceilingSpace;
        if (transform.position.y > top) {
            transform.position = new Vector3(transform.position.x, top, transform.position.z);
            if (rigidBody2D.velocity.y > 0) {
                rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, 0);
            }
        }
        if (rigidBody2D.velocity.magnitude > c_maxSpeed) {
            rigidBody2D.velocity = rigidBody2D.velocity.normalized * c_maxSpeed;
        }
    }

    /// <summary>
    /// The rope constraint: the velocity that the physics step will have after gravity loses its
    /// outward part when the rope is taut (or keeps only the reel speed), and a stretched rope
    /// puts the hero back on its circle.
    /// </summary>
    void RopeLogic(float dt) {
        Vector2 pos = transform.position;
        Vector2 r = pos - ropePoint;
        float dist = r.magnitude;
        if (dist < 0.01f) {
            return;
        }
        Vector2 n = r / dist;
        if (dist > ropeLength) {
            transform.position = new Vector3(ropePoint.x + n.x * ropeLength, ropePoint.y + n.y * ropeLength, transform.position.z);
            dist = ropeLength;
        }
        bool isTaut = dist >= ropeLength - 0.5f;
        float speed = c_ropeSpeed * GetRate();
        float length = ropeLength;
        if (ropeMove < 0) {
            length = Mathf.Max(c_ropeMinLength, Mathf.Min(ropeLength, dist) - speed * dt);
        } else if (ropeMove > 0) {
            length = Mathf.Min(c_ropeMaxLength, ropeLength + speed * dt);
        }
        // 绳子长度的变化速度,绷紧时玩家沿绳子方向的速度不超过它
        float lengthRate = (length - Mathf.Min(ropeLength, dist)) / dt;
        ropeLength = length;
        Vector2 gravity = Physics2D.gravity * rigidBody2D.gravityScale * dt;
        Vector2 v = rigidBody2D.velocity + gravity;
        if (swingDir != lineForceDir.stop) {
            // 推力沿切线方向,大小随切线的水平分量变化
            Vector2 t = new Vector2(-n.y, n.x);
            float side = swingDir == lineForceDir.right ? 1 : -1;
            v += t * (t.x * side * c_swingForce * GetRate() * dt);
        }
        if (isTaut) {
            float vr = Vector2.Dot(v, n);
            if (vr > lengthRate) {
                v -= n * (vr - lengthRate);
            }
        }
        rigidBody2D.velocity = v - gravity;
        transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(-n.x, -n.y) * -Mathf.Rad2Deg);
    }

    float GetRate() {
        return m_propService.IsHave(PropType.Quickness) ? c_quicknessRate : 1;
    }

    /// <summary>
    /// The top boundary of the current map: the endless map settings, or the level map settings.
    /// </summary>
    public static float GetTopBoundary() {
        GameModel model = GameLogicManager.instance.currentGameModel;
        if (model == GameModel.missionModel || model == GameModel.playRecord_mission) {
            return MapSettingDataController.Instance.mapLevelSettingData.TopBoundary_Y;
        }
        return MapSettingDataController.Instance.mapSettingData.TopBoundary_Y;
    }

    void LeaveStartState() {
        if (isStartState) {
            isStartState = false;
            rigidBody2D.gravityScale = c_gravityScale;
        }
    }

    void Record(OperaType type) {
        PlayerbackService.getInstance().addOperationRecord(type);
    }

    public void reset() {
        transform.localPosition = Vector3.zero;
        ResetState();
    }

    public void reset(Vector3 startPos) {
        transform.position = startPos;
        ResetState();
    }

    void ResetState() {
        transform.localEulerAngles = Vector3.zero;
        isLive = true;
        isStartState = true;
        isHanging = false;
        ropeMove = 0;
        swingDir = lineForceDir.stop;
        protectTimer = 0;
        safePos = transform.position;
        rigidBody2D.isKinematic = false;
        rigidBody2D.velocity = Vector2.zero;
        rigidBody2D.gravityScale = 0;
        m_propService.Clear();
    }

    public void Shoot() {
        if (!isLive) return;
        Record(OperaType.Shoot);
        ShootRope(new Vector2(Mathf.Cos(c_ropeAngle * Mathf.Deg2Rad), Mathf.Sin(c_ropeAngle * Mathf.Deg2Rad)));
    }

    public void Shoot_left() {
        if (!isLive) return;
        Record(OperaType.Shoot_left);
        ShootRope(new Vector2(-Mathf.Cos(c_ropeAngle * Mathf.Deg2Rad), Mathf.Sin(c_ropeAngle * Mathf.Deg2Rad)));
    }

    /// <summary>
    /// The rope catches the first piece collider (layer Map) along dir within the max length,
    /// else the map's top boundary.
    /// </summary>
    void ShootRope(Vector2 dir) {
        LeaveStartState();
        Vector2 origin = transform.position;
        RaycastHit2D hit = Physics2D.Raycast(origin, dir, c_ropeMaxLength, LayerMask.GetMask("Map"));
        if (hit.collider != null) {
            ropePoint = hit.point;
        } else {
            float top = GetTopBoundary();
            if (origin.y >= top) {
                isHanging = false;
                return;
            }
            ropePoint = origin + dir * ((top - origin.y) / dir.y);
        }
        ropeLength = Mathf.Max(c_ropeMinLength, (ropePoint - origin).magnitude);
        isHanging = true;
        if (origin.y > 0) {
            safePos = transform.position;
        }
        AudioManager.Instance.PlaySFX("shoot");
    }

    public void Break() {
        if (!isLive) return;
        Record(OperaType.Break);
        LeaveStartState();
        isHanging = false;
    }

    public void shrink() {
        if (!isLive) return;
        Record(OperaType.shrink);
        LeaveStartState();
        ropeMove = -1;
    }

    public void Extend() {
        if (!isLive) return;
        Record(OperaType.Extend);
        LeaveStartState();
        ropeMove = 1;
    }

    public void unExtend() {
        if (!isLive) return;
        Record(OperaType.stay);
        ropeMove = 0;
    }

    public void swing(lineForceDir dir) {
        if (!isLive) return;
        Record(dir == lineForceDir.left ? OperaType.swingLeft : (dir == lineForceDir.right ? OperaType.swingRight : OperaType.swingStop));
        if (dir != lineForceDir.stop) {
            LeaveStartState();
        }
        swingDir = dir;
    }

    /// <summary>
    /// True while a prop or the revive protection keeps the hero from harm.
    /// </summary>
    public bool IsProtected() {
        return protectTimer > 0 || m_propService.IsHave(PropType.Invincible);
    }

    /// <summary>
    /// A hazard's hit: kills the hero unless it is protected or the run is not going on.
    /// </summary>
    public void BeAttacked() {
        GameLogicManager logic = GameLogicManager.instance;
        if (!isLive || IsProtected() || logic == null || !logic.isStart || logic.isFinishMission) {
            return;
        }
        Debug.Log("Player BeAttacked");
        setDie();
        logic.PlayerDie();
        PlayerbackService.getInstance().addOperationRecord(OperaType.playerDie);
    }

    void OnTriggerEnter2D(Collider2D other) {
        AttackColliderFX fx = other.GetComponent<AttackColliderFX>();
        if (fx != null && !IsProtected()) {
            fx.PlayFX(transform.position);
        }
        if (other.CompareTag("Trap")) {
            BeAttacked();
        }
    }

    public void setDie() {
        isLive = false;
        StopMove();
    }

    /// <summary>
    /// The end point stops the hero where it is.
    /// </summary>
    public void StopMove() {
        isHanging = false;
        ropeMove = 0;
        swingDir = lineForceDir.stop;
        rigidBody2D.velocity = Vector2.zero;
        rigidBody2D.gravityScale = 0;
        isStartState = true;
    }

    /// <summary>
    /// Back to life where the rope last caught, standing still until the next action, protected
    /// for a while.
    /// </summary>
    public void setResurgence() {
        transform.position = new Vector3(safePos.x, Mathf.Max(safePos.y, 400), safePos.z);
        transform.localEulerAngles = Vector3.zero;
        isLive = true;
        StopMove();
        protectTimer = c_protectTime;
    }
}
