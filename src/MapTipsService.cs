using UnityEngine;

/// <summary>
/// Bar of the run HUD that shows how far the monster is behind the hero.
/// </summary>
public class MapTipsService : MonoBehaviour {
    public Monster monsterScript;
    public Transform player;
    public float tempDis;           // distance between hero and monster

    public void setPlayerPos(float x) {
    }

    public void setMonsterPos(float x) {
    }

    public void showMadRun(bool show) {
    }
}
