using UnityEngine;

/// <summary>
/// Button that switches between two sprites.
/// </summary>
public class UIButtonSwitchSprite : MonoBehaviour {
}
