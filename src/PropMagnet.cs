/// <summary>
/// State of the magnet prop.
/// </summary>
public static class PropMagnet {
    public static bool s_isMagnet;
}
