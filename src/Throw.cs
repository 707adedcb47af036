/*
 * Sits on a launcher. When an object with a Player component enters its 2D trigger, the player is
 * made kinematic and pulled to the launcher's centre, then made dynamic again and given an impulse
 * along the aimed direction. The aim comes from rotating the DirectionFrom child by n_throwAngles
 * and taking the world offset to its DirectionTo child. Every frame a 20-point parabola preview is
 * laid out with pooled PathPoint copies, and OnDrawGizmos draws the same arc as spheres in the
 * editor. Init must have found the PathPoint, DirectionFrom and DirectionTo children before any of
 * this runs.
 */
using UnityEngine;
using CalabashUtils;

/// <summary>
/// 这段代码放在投掷器下（比如说弹弓）
/// </summary>
public class Throw : MonoBehaviour
{
    private static int c_numPathPoint = 20;//显示投掷路径上的线点个数
    private Vector3 c_addAnglesPerClick = new Vector3(0, 0, 10);
    /// <summary>
    /// Taken from Player at construction so the preview arc uses the player's gravity scale.
    /// </summary>
    private float c_playerGravityScale = Player.c_gravityScale;//玩家重力缩放
    private float c_frameSpace = .02f;//默认帧间隔0.02S
    private float c_gravity = 9.81f;//重力9.81
    private float c_fillTimeC = .05f;//玩家触发碰撞器后,会往中心吸,这个是设置吸中心时间的常数
    private float c_pathPointScale = .2f;//路径线点的缩放

    private GameObject go_player;//玩家
    private Transform tran_throwDirectionFrom;//投掷方向起点点
    private Transform tran_throwDirectionTo;//投掷方向终点
    private Vector3 v3_throwDirection;//投掷方向向量，可以求出投掷角度
    private float n_scaleX;//X轴缩放
    private GameObject pre_pathPoint;//投掷路径线点
    private GameObject[] gos_pathPoint = new GameObject[c_numPathPoint];//存储投掷路径线点

    [Tooltip("投掷力度")]
    public float n_throwForce;//投掷力度

    [Tooltip("投掷角度")]
    public float n_throwAngles;//投掷角度


    [Tooltip("玩家碰到碰撞器后，被吸到中心的时间")]
    private float n_TimeToCenter = 1;//玩家碰到碰撞器后,被吸到中心的时间

    void Reset()
    {
        n_throwForce = 10;
        n_throwAngles = 45;
        Init();
    }

    void Awake()
    {
        Init();
    }
    // Update is called once per frame
    void Update()
    {
        UpdatePathShow(v3_throwDirection, n_throwForce, false);//更新显示投掷路径
        UpdateThrowDirction();//更新投掷方向
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// 增加投掷角度（已经暂不使用）
    /// </summary>
    private void AddThrowAngles()
    {
        tran_throwDirectionFrom.transform.localEulerAngles += c_addAnglesPerClick;
        n_throwAngles += c_addAnglesPerClick.z;
    }

    /// <summary>
    /// 控制玩家进入碰撞器后的状态
    /// </summary>
    /// <param name="collider"></param>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.transform != null)
        {
            Player player = collider.transform.GetComponent<Player>();
            if (player == null) { return; }
            go_player = player.gameObject;//触碰碰撞器后激活
        }
        if (go_player == null) { return; }
        UpdateThrowDirction();//更新投掷角度，投掷方向，因为可能角度会改变

        // Kinematic keeps gravity and collisions from acting on the player while AnimSystem moves
        // it to the centre. The callback turns the body back to dynamic before the impulse, since
        // AddForce has no effect on a kinematic body.
        go_player.GetComponent<Rigidbody2D>().isKinematic = true;

        AnimSystem.Move(go_player, this.transform.position, n_TimeToCenter, InteType.Default, false,
            delegate (object[] o)
            {
                go_player.GetComponent<Rigidbody2D>().isKinematic = false;
                ThrowSomething(go_player, v3_throwDirection, n_throwForce);
            }
            );
    }

    /// <summary>
    /// 组件重置时调用（比如说刚刚生成这个组件时</summary>
    void Init()
    {
        n_scaleX = this.transform.localScale.x;
        n_TimeToCenter = n_throwForce * c_fillTimeC;//这个效果是，无论初速度大小为多少，碰到碰撞器后吸到中心的速度都一样
        // Physics2D.gravity.y is -9.81 by default and replaces the 9.81 initial value; being
        // negative is what bends the preview arc downward in UpdatePathShow.
        c_gravity = Physics2D.gravity.y;
        c_frameSpace = Time.fixedDeltaTime;
        // PathPoint is kept as an inactive template; UpdatePathShow hands it to the pool to make
        // the visible points.
        pre_pathPoint = this.transform.Find("PathPoint").gameObject;
        pre_pathPoint.SetActive(false);
        tran_throwDirectionFrom = this.transform.Find("DirectionFrom");
        if (tran_throwDirectionFrom == null) { Debug.LogError("DirectionFrom == null"); }
        tran_throwDirectionTo = tran_throwDirectionFrom.Find("DirectionTo");
        if (tran_throwDirectionTo == null) { Debug.LogError("DirectionTo == null"); }
    }

    /// <summary>
    /// 更新投掷方向
    /// </summary>
    void UpdateThrowDirction()
    {
        // DirectionTo is a child of DirectionFrom, so rotating the parent swings it, and the world
        // offset between them becomes the aim vector.
        tran_throwDirectionFrom.localEulerAngles = new Vector3(0, 0, n_throwAngles);
        v3_throwDirection = tran_throwDirectionTo.transform.position - tran_throwDirectionFrom.transform.position;
    }

    /// <summary>
    /// 投掷物体（碰到碰撞器后，投掷该物体
    /// </summary>
    /// <param name="stone">玩家</param>
    /// <param name="direction">投掷方向</param>
    /// <param name="throwForce">投掷力度</param>
    void ThrowSomething(GameObject stone, Vector3 direction, float throwForce)
    {
        Rigidbody2D stoneRigidbody2d = stone.GetComponent<Rigidbody2D>();
        // Clearing velocity first makes the launch independent of how the player was moving on
        // arrival.
        stoneRigidbody2d.velocity = Vector3.zero;//先把玩家将石头的速度之类的去除
        stoneRigidbody2d.AddForce(direction * n_throwForce, ForceMode2D.Impulse);//玩家播放力度和方向=投掷力度和方向
    }

    void OnDrawGizmos()
    {
        UpdateThrowDirction();

        //显示投掷路径
        UpdatePathShow(v3_throwDirection, n_throwForce, true);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(tran_throwDirectionFrom.transform.position, c_frameSpace * n_scaleX);
        Gizmos.DrawSphere(tran_throwDirectionTo.transform.position, 0.1f * n_scaleX);

        Gizmos.DrawLine(tran_throwDirectionFrom.position, tran_throwDirectionTo.position);
    }

    /// <summary>
    /// 生成或更新路径线点的位置（根据参数的不同，可以用来给编辑模式使用，也可以给play模式用
    /// </summary>
    /// <param name="direction">方向</param>
    /// <param name="throwForce">投掷力度</param>
    /// <param name="isGizmos">是否绘制在编辑界面(用true/false 区分要生成路径线点还是显示辅助点</param>
    void UpdatePathShow(Vector3 direction, float throwForce, bool isGizmos)
    {
        // Initial velocity is the unit aim times force divided by the fixed step: force 10 with a
        // 0.02 s step gives speed 500.
        float vx = (direction.normalized * throwForce * (1 / c_frameSpace)).x;
        float vy = (direction.normalized * throwForce * (1 / c_frameSpace)).y;
        for (int i = 0; i < c_numPathPoint; i++)
        {
            // Points sample t = 0, 0.1 … 1.9 s of the projectile equation; with c_gravity
            // negative, the y term curves down.
            float t = i * .1f;
            float x = vx * t;
            float y = vy * t + 0.5f * c_gravity * c_playerGravityScale * t * t;
            Vector3 v3_localPos = new Vector3(x, y, 0);
            if (isGizmos)
            {
                Gizmos.DrawSphere(v3_localPos + this.transform.position, 0.1f * n_scaleX);
            }
            else
            {
                // Each slot takes one pooled point on first use and is then only repositioned each
                // frame.
                if (gos_pathPoint[i] == null)
                {
                    gos_pathPoint[i] = ObjectPool.instance.getInstance("ThrowPathPoint", pre_pathPoint);
                }
                UpdatePathPointPos(i, v3_localPos);
            }
        }
    }

    /// <summary>
    /// 更新生成投掷路径线点的存储的线点位置
    /// </summary>
    /// <param name="i"></param>
    /// <param name="v3_localPos"></param>
    void UpdatePathPointPos(int i, Vector3 v3_localPos)
    {
        gos_pathPoint[i].transform.SetParent(transform);
        gos_pathPoint[i].transform.localScale = Vector3.one * c_pathPointScale;
        gos_pathPoint[i].transform.position = v3_localPos + this.transform.position;
        gos_pathPoint[i].SetActive(true);
    }

    void OnDisable()
    {
        // Destroyed points compare equal to null under Unity's overloaded equality, so after
        // re-enabling, UpdatePathShow fetches new ones for these slots.
        for (int i = 0; i < c_numPathPoint; i++)
        {
            if (gos_pathPoint[i] != null)
            {
                Destroy(gos_pathPoint[i]);
            }
        }
    }
}
