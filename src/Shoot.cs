/*
 * Fires a pooled copy of its own GameObject every n_spaceTime seconds, moving it from v3_from to
 * V3_to in n_flyTime seconds. The delegate given to the move returns the copy to the pool and
 * stops its animations. Update drives the countdown and ShootOneTime spawns and animates each
 * copy. The copy's own Shoot is disabled so bullets never fire bullets.
 */
using UnityEngine;
using CalabashUtils;

/// <summary>
/// 发射子弹【钢琴楼梯模式常用】
/// </summary>
public class Shoot : MonoBehaviour
{
    [Tooltip("子弹")]
    private GameObject go_shooter;//子弹

    [Tooltip("发射起点")]
    public Vector3 v3_from;//发射起点

    [Tooltip("发射终点")]
    public Vector3 V3_to;//发射终点

    [Tooltip("子弹飞行到终点的时间")]
    public float n_flyTime;//子弹飞行到终点的时间

    [Tooltip("子弹多久发射一次")]
    public float n_spaceTime;//子弹发射时间

    [Tooltip("子弹旋转一周的时间")]
    public float n_rotaLoopTime;//子弹旋转一周的时间

    //保存一下transform,避免调用MonoBehaviour父类中的方法的问题                    
    private Transform m_transform;
    private GameObject m_gameObject;
    private float shootTimer;//子弹发射控制

    void Reset()
    {
        //保存一下transform,避免调用MonoBehaviour父类中的方法的问题                    
        m_transform = transform;
        m_gameObject = gameObject;
        v3_from = m_transform.position;
        V3_to = m_transform.position + new Vector3(1, 1, 0);
        n_flyTime = .5f;
        n_spaceTime = 2;
    }
    void Awake()
    {
        //保存一下transform,避免调用MonoBehaviour父类中的方法的问题                    
        m_transform = transform;
        m_gameObject = gameObject;
        // The bullet template is this object itself, so the pool key is this object's name and
        // every bullet carries a Shoot component.
        go_shooter = m_gameObject;
    }

    void Update()
    {
        // shootTimer starts at zero, so the first bullet fires on the first frame; with
        // n_spaceTime 2, later ones follow about every 2 seconds.
        if (shootTimer > 0)//子弹发射飞行时间管理
        { shootTimer -= Time.deltaTime; }
        else
        {
            shootTimer = n_spaceTime;//重置子弹发射飞行时间
            ShootOneTime();
        }
    }

    void ShootOneTime()
    {
        GameObject bullet = ObjectPool.instance.getInstance(go_shooter.name, go_shooter);//创建子弹
        bullet.transform.GetComponent<Shoot>().enabled = false;//关闭子弹的发射控制
        AnimSystem.Move(bullet, v3_from, V3_to, n_flyTime, InteType.Default, false,
            delegate (object[] o)//子弹移动到位后删除
            {
                ObjectPool.instance.destroy_usePool(bullet);
                AnimSystem.StopAnim(bullet, false);
            }
            );
        // Spinning is optional: an n_rotaLoopTime of zero, which Reset leaves unset, skips it;
        // otherwise each loop adds a full 360 degrees about z.
        if (n_rotaLoopTime > 0 && bullet.activeSelf)
        {
            AnimSystem.Rotate(bullet, bullet.transform.eulerAngles, bullet.transform.eulerAngles + new Vector3(0, 0, 360), n_rotaLoopTime, InteType.Default, RepeatType.Loop, false);
        }
    }

    void OnDrawGizmos()
    {//绘制辅助线
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(v3_from, 0.2f * this.transform.localScale.x);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(V3_to, 0.2f * this.transform.localScale.x);
    }
}
