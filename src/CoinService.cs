using UnityEngine;

/// <summary>
/// A coin or diamond of a map piece (a trigger). The hero touching it scores it
/// (GameLogicManager.getCoin, twice with the more-coin prop), fills the mad-run energy and counts a
/// diamond as a gem of the map's ItemCollector; then it hides until its piece is used again. With
/// the magnet prop it flies to the hero when near.
/// </summary>
public class CoinService : MonoBehaviour {
    public coinType type;
    public int scoreNumber = 1;
    public float energy = 200;              // 暴走能量
    public float magnetRange = 600;
    public float magnetSpeed = 1500;

    private bool isGot;
    private Vector3 startLocalPos;
    private Collider2D m_collider;
    private Renderer m_renderer;

    void Awake() {
        startLocalPos = transform.localPosition;
        m_collider = GetComponent<Collider2D>();
        m_renderer = GetComponent<Renderer>();
    }

    void OnEnable() {
        SetShow(true);
    }

    void SetShow(bool isShow) {
        isGot = !isShow;
        if (isShow) {
            transform.localPosition = startLocalPos;
        }
        if (m_collider != null) {
            m_collider.enabled = isShow;
        }
        if (m_renderer != null) {
            m_renderer.enabled = isShow;
        }
    }

    void Update() {
        if (isGot || !PropMagnet.s_isMagnet || GameLogicManager.instance == null || GameLogicManager.instance.player == null) {
            return;
        }
        Vector3 target = GameLogicManager.instance.player.transform.position;
        if (Vector3.Distance(transform.position, target) < magnetRange) {
            transform.position = Vector3.MoveTowards(transform.position, target, magnetSpeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        Player player = other.GetComponent<Player>();
        GameLogicManager logic = GameLogicManager.instance;
        if (isGot || player == null || !player.isLive || logic == null || !logic.isStart) {
            return;
        }
        SetShow(false);
        logic.getCoin(type, PropMoreCoin.isMoreCoin ? scoreNumber * 2 : scoreNumber);
        logic.AddMadRunEnergy(energy);
        if (type == coinType.diamond && ItemCollector.Instance != null) {
            ItemCollector.Instance.Collect();
        }
        AudioManager.Instance.PlaySFX(type == coinType.diamond ? "getDiamond" : "getCoin");
    }
}
