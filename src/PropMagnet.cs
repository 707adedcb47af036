/// <summary>
/// State of the magnet prop: while it is on, coins near the hero fly to it (CoinService).
/// </summary>
public static class PropMagnet {
    public static bool s_isMagnet;
}
