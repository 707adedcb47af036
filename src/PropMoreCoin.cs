/// <summary>
/// State of the more-coin prop: while it is on, a coin counts twice (CoinService).
/// </summary>
public static class PropMoreCoin {
    public static bool isMoreCoin;
}
