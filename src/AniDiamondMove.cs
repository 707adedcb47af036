using UnityEngine;

/// <summary>
/// Diamonds that fly from the sign-in window to the diamond counter.
/// </summary>
public class AniDiamondMove : MonoBehaviour {
    /// <summary>
    /// Sets the values that the next BeginDiamonAni uses.
    /// </summary>
    public static void Initialize(SignInWindow window, int diamondNum, Vector3 rotation, float time, GameObject parent, bool isLocal) {
    }

    public void BeginDiamonAni() {
    }
}
