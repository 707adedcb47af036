using UnityEngine;

/// <summary>
/// The monster that chases the hero in endless, versus and endless replay runs. After reset it
/// waits (countDown) until the hero has moved for a while, roars (ready), then runs after the hero
/// (Normal) at a speed that rises with the distance; it catches the hero when its front edge
/// (pivot + machineSize) reaches him. In a mad run it falls back and cannot catch. In a level it
/// is hidden until Show (the timeout slide).
/// </summary>
public class Monster : MonoBehaviour {
    public MonsterState monsterCurrentState;
    public float machineSize = 200;         // distance from the pivot to the front edge

    public float startDistance = 1500;      // 开始时在玩家身后的距离
    public float maxDistance = 2500;        // 最多落后玩家的距离
    public float countDownTime = 3;         // 玩家出发后的等待时间
    public float readyTime = 1;
    public float baseSpeed = 250;           // 起始速度(像素/秒)
    public float speedRise = 0.01f;         // 每走一个像素增加的速度
    public float topSpeed = 700;
    public float beforeMadRunEnergy = 6000; // 能量达到后进入暴走前状态

    private bool isChase;
    private float stateTime;

    public void Initialize() {
        gameObject.tag = "monster";
        monsterCurrentState = MonsterState.countDown;
    }

    Player GetPlayer() {
        return GameLogicManager.instance != null ? GameLogicManager.instance.Player : null;
    }

    /// <summary>
    /// isEndless: behind the hero, waiting to chase; else hidden (a level has no chase).
    /// </summary>
    public void reset(bool isEndless) {
        isChase = isEndless;
        AnimSystem.StopAnim(gameObject, false);
        changState(MonsterState.countDown);
        gameObject.SetActive(isEndless);
        Player player = GetPlayer();
        if (player != null) {
            transform.position = player.transform.position - new Vector3(startDistance + machineSize, 0, 0);
        }
    }

    /// <summary>
    /// Shows the monster without chasing (a level's timeout slide moves it).
    /// </summary>
    public void Show() {
        isChase = false;
        gameObject.SetActive(true);
        changState(MonsterState.ready);
    }

    public void changState(MonsterState state) {
        MonsterState last = monsterCurrentState;
        monsterCurrentState = state;
        stateTime = 0;
        if (state == MonsterState.MadRun && last != MonsterState.MadRun) {
            GlobalEvent.DispatchEvent(EventEnum.MonstorMadRunStart);
        } else if (last == MonsterState.MadRun && state != MonsterState.MadRun) {
            GlobalEvent.DispatchEvent(EventEnum.MonstorMadRunEnd);
        }
    }

    /// <summary>
    /// Speed at the monster's x: rises with the distance run.
    /// </summary>
    public float GetSpeed(float x) {
        return Mathf.Min(topSpeed, baseSpeed + speedRise * Mathf.Max(0, x));
    }

    void Update() {
        Player player = GetPlayer();
        if (!isChase || player == null || !GameLogicManager.instance.isStart) {
            return;
        }
        stateTime += Time.deltaTime;
        Vector3 pos = transform.position;
        Vector3 playerPos = player.transform.position;
        switch (monsterCurrentState) {
            case MonsterState.countDown:
                if (player.isStartState) {
                    stateTime = 0;
                } else if (stateTime > countDownTime) {
                    changState(MonsterState.ready);
                    AudioManager.Instance.PlaySFX("monster");
                }
                break;
            case MonsterState.ready:
                if (stateTime > readyTime) {
                    changState(MonsterState.Normal);
                }
                break;
            case MonsterState.Normal:
            case MonsterState.BeforeMadRun:
                pos.x += GetSpeed(pos.x) * Time.deltaTime;
                if (monsterCurrentState == MonsterState.Normal && GameData.MadRunEnergy >= beforeMadRunEnergy) {
                    changState(MonsterState.BeforeMadRun);
                } else if (monsterCurrentState == MonsterState.BeforeMadRun && GameData.MadRunEnergy < beforeMadRunEnergy) {
                    changState(MonsterState.Normal);
                }
                break;
            case MonsterState.MadRun:
                // 暴走时怪物被落石挡住,退到玩家身后
                pos.x = Mathf.Min(pos.x + GetSpeed(pos.x) * 0.5f * Time.deltaTime, playerPos.x - 1000 - machineSize);
                break;
        }
        pos.x = Mathf.Max(pos.x, playerPos.x - maxDistance - machineSize);
        pos.y = playerPos.y;
        transform.position = pos;
    }

    /// <summary>
    /// True when the monster has caught the hero.
    /// </summary>
    public bool isJudgeDie() {
        Player player = GetPlayer();
        if (!isChase || player == null || !player.isLive) {
            return false;
        }
        if (monsterCurrentState != MonsterState.Normal && monsterCurrentState != MonsterState.BeforeMadRun) {
            return false;
        }
        return transform.position.x + machineSize >= player.transform.position.x;
    }
}
