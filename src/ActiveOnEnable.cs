using UnityEngine;

/// <summary>
/// A part of a map piece that shows the listed objects again whenever the piece is shown: a piece
/// taken back from the pool may hold them hidden (a laser's beam and effect), and the piece's
/// behaviours look them up when they are added.
/// </summary>
public class ActiveOnEnable : MonoBehaviour {
    public GameObject[] targets;

    void OnEnable() {
        if (targets == null) {
            return;
        }
        for (int i = 0; i < targets.Length; i++) {
            if (targets[i] != null && !targets[i].activeSelf) {
                targets[i].SetActive(true);
            }
        }
    }
}
