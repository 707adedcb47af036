using System;
using UnityEngine;

/// <summary>
/// Open and close animation of a dialog: the black cover fades in, the light background grows
/// from one size to the other and the mask opens; the close button shows at the end.
/// </summary>
public class AniUIOpen01 {
    public void Initialize(GameObject black, float toColor, GameObject lightBG, Vector3 bgFrom, Vector3 bgTo,
                           Vector2 sizeFrom, Vector2 sizeTo, GameObject mask, GameObject closeButton) {
    }

    public void OpenAni(Action<object[]> callBack) {
    }

    public void CloseAni(Action<object[]> callBack) {
    }
}
