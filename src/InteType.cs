/// <summary>
/// Easing curve of an AnimSystem animation.
/// </summary>
public enum InteType {
    Default,
    Linear,
    InQuad,
    InCubic,
    OutCubic,
    OutExpo,
    InBack,
}
