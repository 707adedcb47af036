using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar of the run HUD that shows how far the monster is behind the hero: the slider is full when
/// the monster is on the hero, empty at showDistance or more. The HUD updates it every frame of an
/// endless or versus run; it passes the run's score on to the score label
/// (EventEnum.UpdatePlayerScore) when the score changes.
/// </summary>
public class MapTipsService : MonoBehaviour {
    public Monster monsterScript;
    public Transform player;
    public float tempDis;           // distance between hero and monster

    public Slider distanceSlider;   // 怪物距离条
    public Text distanceText;       // 怪物距离(米)
    public GameObject madRunObj;    // 暴走提示
    public float showDistance = 3000;

    private float playerX;
    private int lastScore = -1;
    private float monsterX;

    public void setPlayerPos(float x) {
        playerX = x;
        UpdateDistance();
        if (GameData.HighScore != lastScore) {
            lastScore = GameData.HighScore;
            GlobalEvent.DispatchEvent(EventEnum.UpdatePlayerScore, lastScore);
        }
    }

    void OnEnable() {
        lastScore = -1;
    }

    public void setMonsterPos(float x) {
        monsterX = x;
        UpdateDistance();
    }

    void UpdateDistance() {
        tempDis = playerX - monsterX;
        distanceSlider.value = 1 - Mathf.Clamp01(tempDis / showDistance);
        distanceText.text = ((int)(Mathf.Max(0, tempDis) / 10)).ToString() + "m";
    }

    public void showMadRun(bool show) {
        madRunObj.SetActive(show);
    }
}
