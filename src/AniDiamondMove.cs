/*
 * This code shows a burst of diamonds rising out of a parent object. Initialize stores its
 * settings in static fields, so it must be called before BeginDiamonAni, and the last call's
 * settings apply to every instance. Each diamond is spawned under the parent, moved upward by
 * AnimSystem and destroyed when its tween finishes.
 */
using UnityEngine;

/// <summary>
/// The awarded diamonds fly out of their parent one after another.
/// </summary>
public class AniDiamondMove : MonoBehaviour {
    /// <summary>
    /// These fields are shared by all instances; calling Initialize again replaces the settings for
    /// every later BeginDiamonAni.
    /// </summary>
    static int s_diamondNum;
    static Vector3 s_rotation;
    static float s_time;
    static GameObject s_parent;
    static bool s_isLocal;

    public static void Initialize(SignInWindow window, int diamondNum, Vector3 rotation, float time, GameObject parent, bool isLocal) {
        s_diamondNum = diamondNum;
        s_rotation = rotation;
        s_time = time;
        s_parent = parent;
        s_isLocal = isLocal;
    }

    public void BeginDiamonAni() {
        // At most ten diamonds are shown whatever the award is: 25 gives 10, 3 gives 3, and 0 or a
        // negative number gives none.
        int count = Mathf.Min(s_diamondNum, 10);
        for (int i = 0; i < count; i++) {
            GameObject diamond = GetInstanceObject.GetInstance(s_parent, "fx_diamond");
            // A missing prefab ends the loop; diamonds already spawned still fly and are
            // destroyed.
            if (diamond == null) {
                return;
            }
            diamond.transform.localEulerAngles = s_rotation;
            Vector3 from = s_isLocal ? diamond.transform.localPosition : diamond.transform.position;
            // Diamond i rises 300 + 20·i units over time + 0.05·i seconds. With a time of 0.5, the
            // third diamond (i = 2) rises 340 units over 0.6 s, so the later diamonds go higher
            // and land later.
            AnimSystem.Move(diamond, from, from + new Vector3(0, 300 + 20 * i, 0), s_time + 0.05f * i, InteType.OutCubic, s_isLocal, (o) => {
                // The first callback argument is the animated diamond itself, as AnimSystem puts
                // its target first.
                Destroy((GameObject)o[0]);
            });
        }
    }
}
