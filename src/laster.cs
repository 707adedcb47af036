/*
 * Drives a laser turret that fires in turn at up to five world points, Pos1 to Pos5, skipping any
 * left at the origin. Update counts n_Timer down. Each time it runs out, ShootOneTime picks the
 * next point, shows the line and effect, animates the line's end from the laser_head child to the
 * point over n_aniTime, and schedules HideLasder after n_lifeTime. While the line is active, each
 * frame recomputes its length and angle, places the particle effect and the BoxCollider2D along
 * it, and raycasts along it to hurt a live Player. After a round's last point the head turns and
 * dips.
 */
using UnityEngine;
using System;
using CalabashUtils;
using UnityEngine.UI;

public class laster : MonoBehaviour {

    /// <summary>
    /// 激光
    /// </summary>
    private const float n_stopTimeBeforeRota = .2f;//旋转 之前停顿时间
    private const float n_headRotateTime = 0.5f;//头部旋转时间

    private const float n_lasterFXLengthScale = -1;//激光粒子长度修正值

    [Tooltip("激光打击点1")]
    public Vector3 Pos1;
    [Tooltip("激光打击点2")]
    public Vector3 Pos2;
    [Tooltip("激光打击点3")]
    public Vector3 Pos3;
    [Tooltip("激光打击点4")]
    public Vector3 Pos4;
    [Tooltip("激光打击点5")]
    public Vector3 Pos5;


    [Tooltip("激光起点宽度")]
    public float n_startWidth = 40;
    [Tooltip("激光终点宽度")]
    public float n_endWidth = 20;

    [Tooltip("激光存在时间")]
    public float n_lifeTime;

    [Tooltip("激光动画时间")]
    public float n_aniTime;

    [Tooltip("打击间隔")]
    public float n_space = 2;

    [Tooltip("循环间隔")]
    public float n_circulationSpace;

    private float n_Timer;//打击计时器,用于控制打击间隔
    private float n_suspensionTime;//激光从1个终点到第一个终点后停顿的时间
    private Vector3 v3_lineRotate;//激光转向向量
    private float n_lineEugle;//激光转向角度
    private float n_lineLength;//激光起点与终点的距离
    private float n_scaleX;//X轴缩放

    private Vector3 v3_headMoveDown = new Vector3(0, 0.46f, 0);//头部下移间距
    private Vector3 v3_headMoveTop = new Vector3(0, 1f, 0);//头部复位间距
    private Vector3 v3_headRotate = new Vector3(0, 0, -180);//头部旋转偏移角度
    private int n_endPointNum = 0;//激光终点个数
    private Vector3 v3_From;//激光起点
    private Vector3 v3_To;//激光终点

    private GameObject go_head;//激光头
    private Transform tran_head;//激光头Trans
    private LineRenderer lineRender;//激光LineRender
    private Transform tran_line;
    private GameObject go_line;//激光本体
    private GameObject go_fxLaster;//激光特效
    private Transform tran_fxLaser;//激光特效Trans
    private ParticleSystemRenderer FX_laster;
    private RaycastHit2D hit;//激光伤害使用射线
    private Vector3[] endPoints = new Vector3[5];

    /// <summary>
    /// Starts at -1 so the first ShootOneTime advances it to slot 0.
    /// </summary>
    private int n_nowPointID = -1;//终点标记

	void Reset () {
        Init();
        n_startWidth = 40;
        n_endWidth = 20;
        n_space = n_stopTimeBeforeRota;
        n_lifeTime = .1f;
        n_aniTime = .1f;
        n_circulationSpace = 4;
    }

    void Awake()
    {
        Init();
    }

    void Update () {
        // With no point set there is nothing to aim at, so the points are re-read each frame until
        // one is given a nonzero value.
        if (n_endPointNum == 0)
        {
            UpdateEndPoints();
            return;
        }

        if (n_Timer > 0)  //n_Timer<=0的时候，发射激光
        { n_Timer -= Time.deltaTime; }
        else
        {
            ShootOneTime();//激光发射
            ResetTimer();//重设激光发射时间
        }

        if (go_line.activeSelf)
        {
            UpdateLineData();
            CreatLineFX();
            InteractPlayer();//激光与玩家交互
        }
    }

    /// <summary>
    /// 激光发射单次
    /// </summary>
    void ShootOneTime()
    {
        n_nowPointID++;
        // The index wraps over the count of set points, which UpdateEndPoints stores in order from
        // slot 0.
        if (n_nowPointID >= n_endPointNum) { n_nowPointID = 0; }

        if (IsCirculationEnd())//每一轮的最后一个激光点发射时执行
        { OneCirculationEnd(); }
        else//普通激光点执行
        { InOneCirculation(); }
        UpdateLasterEndAndStartToStart();//更新追踪起点为激光头
        LineRenderSetPosition(0, v3_From);//更新起点为激光头（LineRender上的点1
        ShowLaster();

        // Invoke finds methods by string name, so renaming HideLasder, HeadRotation or
        // HeadMoveAnim without changing these strings stops them being called.
        Invoke("HideLasder", n_lifeTime);
    }

    /// <summary>
    /// 打开激光
    /// </summary>
    void ShowLaster()
    {
        go_fxLaster.SetActive(true);
        go_line.SetActive(true);
        ShowLasterAni();//激光延时时间（优化动画
    }

    /// <summary>
    /// 关闭激光
    /// </summary>
    void HideLasder()
    {
        go_fxLaster.SetActive(false);
        go_line.SetActive(false);
    }

    /// <summary>
    /// 没个发射周期结束后运行
    /// </summary>
    void OneCirculationEnd()
    {
        // With n_circulationSpace 4, the head starts turning after 0.4 s and its dip starts after
        // 0.8 s, both within the 2.1 s wait that ends this round.
        Invoke("HeadRotation", n_circulationSpace * n_stopTimeBeforeRota * .5f);//激光头开始旋转前延迟一小段时间
        Invoke("HeadMoveAnim", n_circulationSpace * n_stopTimeBeforeRota);//激光头升起记下的延时时间
        n_suspensionTime = n_circulationSpace;
    }

    /// <summary>
    /// 不是每个周期的最后一次发射时运行
    /// </summary>
    void InOneCirculation()
    {
        n_suspensionTime = n_space;//非周期最终点只发射激光，然后等待下一次发射
    }

    /// <summary>
    /// 组件重置时调用（比如说刚刚生成这个组件时
    /// </summary>
    void Init()
    {
        tran_line = transform.Find("laser_Render");//管理激光的LineRenderer
        lineRender = tran_line.GetComponent<LineRenderer>();
        go_line = lineRender.gameObject;//储存激光对象

        tran_fxLaser = transform.Find("fx_laster");//获取激光特效
        go_fxLaster = tran_fxLaser.gameObject;
        FX_laster = tran_fxLaser.GetComponentInChildren<ParticleSystemRenderer>();
        tran_head = transform.Find("laser_head");//获取激光头
        go_head = tran_head.gameObject;
        n_scaleX = this.transform.localScale.x;
        // The first shot comes after half the interval, so with n_space 2 it comes after 1 second.
        n_Timer = n_space * .5f;
        lineRender.SetWidth(n_startWidth, n_endWidth);//设置激光样式

        UpdateEndPoints();
    }

    void UpdateEndPoints()
    {
        if (endPoints.Length < 5)
        {
            endPoints = new Vector3[5];
        }
        n_endPointNum = 0;
        // Set points are packed from slot 0: with only Pos1 and Pos3 set, endPoints holds them in
        // slots 0 and 1 and the count is 2; stale values beyond the count are never read.
        if(Pos1!=Vector3.zero)
        {
            n_endPointNum++;
            endPoints[n_endPointNum - 1] = Pos1;
        }
        if (Pos2 != Vector3.zero)
        {
            n_endPointNum++;
            endPoints[n_endPointNum - 1] = Pos2;
        }
        if (Pos3 != Vector3.zero)
        {
            n_endPointNum++;
            endPoints[n_endPointNum - 1] = Pos3;
        }
        if (Pos4 != Vector3.zero)
        {
            n_endPointNum++;
            endPoints[n_endPointNum - 1] = Pos4;
        }
        if (Pos5 != Vector3.zero)
        {
            n_endPointNum++;
            endPoints[n_endPointNum - 1] = Pos5;
        }
    }

    /// <summary>
    /// 重设激光发射时间
    /// </summary>
    void ResetTimer()
    {
        // Using Reset's values, n_space 0.2 and n_circulationSpace 4, a normal shot waits 0.1 +
        // 0.1 = 0.2 s and a round's last shot waits 2 + 0.1 = 2.1 s.
        n_Timer =  n_suspensionTime * .5f + n_space * .5f;//将计时器时间设为等待时间与间隔的一半，是因为另一半作为激光头复位归零的时间
    }

    /// <summary>
    /// 更新追踪起点为激光头
    /// </summary>
    void UpdateLasterEndAndStartToStart()
    {
        v3_From = tran_head.position;
        // Collapsing the end onto the start makes each shot begin at zero length before
        // ShowLasterAni stretches it out.
        v3_To = v3_From;
    }

    /// <summary>
    /// LineRender设置某参数
    /// </summary>
    /// <param name="pointID">某参数ID</param>
    /// <param name="v3_Pos">数值</param>
    void LineRenderSetPosition(int pointID, Vector3 v3_Pos)
    {
        lineRender.SetPosition(pointID, v3_Pos);
    }

    /// <summary>
    /// 判断是否为周期最后一个发射
    /// </summary>
    /// <returns></returns>
    bool IsCirculationEnd()
    {
        // True for the last packed point; with a single point, every shot ends a round.
        return n_nowPointID >= n_endPointNum - 1;
    }

    /// <summary>
    /// 更新激光内参
    /// </summary>
    void UpdateLineData()
    {
        LineRenderSetPosition(1, v3_To);//LineRender终点为每一轮终点
        v3_lineRotate = v3_To - v3_From;//激光转向向量
        n_lineLength = Vector3.Distance(v3_From, v3_To);
        // Atan2 gives the heading in degrees, so an offset of (0, 1) gives 90; this angle turns
        // both the collider and the effect.
        n_lineEugle = (float)(Math.Atan2(v3_lineRotate.y, v3_lineRotate.x) * 180 / Math.PI);//激光转向角度
    }

    /// <summary>
    /// 激光与玩家交互
    /// </summary>
    void InteractPlayer()
    {
        CreatDieRay();//激光遇到地面后会产生杀死玩家的射线
        CreatCutBox();//激光长度会被建筑截断
    }

    void CreatDieRay()
    {
        // Only the first collider on the Default layer along the beam is tested, so anything else
        // in front of the player shields it.
        hit = Physics2D.Raycast(v3_From, v3_To - v3_From, n_lineLength, LayerMask.GetMask("Default"));
        if (hit.collider != null)
        {
            Player player = hit.collider.transform.GetComponent<Player>();
            if (player != null && player.isLive)
            {
                player.BeAttacked();
            }
        }
    }
    /// <summary>
    /// 产生激光截取碰撞器
    /// </summary>
    void CreatCutBox()
    {
        tran_line.position = (v3_To + v3_From) * .5f;
        tran_line.localEulerAngles = new Vector3(0, 0, n_lineEugle);
        // Sizes are divided by this object's x scale: a 6-unit beam at scale 2 gives a box 3 long
        // and 5 wide.
        tran_line.GetComponent<BoxCollider2D>().size = new Vector2(n_lineLength / n_scaleX, 10 / n_scaleX);
    }

    //激光头向下运动
    void HeadMoveAnim()//激光头复位
    {
        // The head drops over 30% of the wait, 1.2 s when n_suspensionTime is 4, and the callback
        // lifts it back over half of n_space.
        AnimSystem.Move(go_head, v3_headMoveTop, v3_headMoveDown, n_suspensionTime * .3f, InteType.OutCubic, RepeatType.Once, true,
            delegate (object[] o)
        {
            AnimSystem.Move(go_head, v3_headMoveDown, v3_headMoveTop, n_space * .5f, InteType.OutCubic, RepeatType.Once, true);
        }
        );
    }

    //激光头原般旋转
    void HeadRotation()
    {
        // Turns the head a further 180 degrees about z from wherever it is now, so two rounds
        // bring it back to its starting angle.
        AnimSystem.Rotate(go_head, tran_head.localEulerAngles, tran_head.localEulerAngles + v3_headRotate, n_headRotateTime, InteType.OutCubic, RepeatType.Once, true);
    }

    //激光头往出射射线
    void ShowLasterAni()//射线始点到第一个终点的动画
    {
        // EndPointMove receives each interpolated Vector3 and stores it in v3_To, which
        // UpdateLineData reads every frame.
        AnimSystem.CustomMethodToVector3(EndPointMove, v3_From, endPoints[n_nowPointID], n_aniTime, InteType.OutExpo);
    }

    //更新激光终点（v3_From用的是当前头部点
    void EndPointMove(Vector3 v3)
    {
        v3_To = v3;
    }
    //激光特效位置管理
    void CreatLineFX()
    {
        tran_fxLaser.position = v3_From;
        // The -1 factor sets the sign of the particle stretch; as with the box, the length is
        // divided by the x scale.
        FX_laster.lengthScale = n_lasterFXLengthScale * n_lineLength / n_scaleX;
        tran_fxLaser.localEulerAngles = new Vector3(0, 0, n_lineEugle);
    }

    void OnDrawGizmos()
    {//绘制辅助线
        // In edit mode Awake has not run, so references are found here; sphere radius grows with
        // slot index to show the firing order.
        if (tran_head == null) { Init(); }
        UpdateEndPoints();
        v3_From = tran_head.position;
        Gizmos.color = Color.red;
        for (int i = 0; i < n_endPointNum; i++)
        {
            Gizmos.DrawLine(v3_From, endPoints[i]);
            Gizmos.DrawSphere(endPoints[i], (1 + i) * 0.1f * n_scaleX);
        }
    }
}
