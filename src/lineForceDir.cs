/// <summary>
/// Direction of the swing force on the rope.
/// </summary>
public enum lineForceDir {
    stop,
    left,
    right,
}
