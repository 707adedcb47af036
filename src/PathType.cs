/// <summary>
/// Path shape of AnimSystem.BezierMove.
/// </summary>
public enum PathType {
    Bezier3,
}
