using UnityEngine;

/// <summary>
/// The monster that chases the hero.
/// </summary>
public class Monster : MonoBehaviour {
    public MonsterState monsterCurrentState;
    public float machineSize;       // distance from the pivot to the front edge

    public void Initialize() {
    }

    public void reset(bool isEndless) {
    }

    public void Show() {
    }

    public void changState(MonsterState state) {
    }

    /// <summary>
    /// True when the monster has caught the hero.
    /// </summary>
    public bool isJudgeDie() {
        return false;
    }
}
