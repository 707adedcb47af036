/// <summary>
/// State of the more-coin prop.
/// </summary>
public static class PropMoreCoin {
    public static bool isMoreCoin;
}
