/// <summary>
/// Row of the diamond store table: a product of the payment bridge, its diamonds and the price
/// shown until the bridge reports its own.
/// </summary>
[System.Serializable]
public class DiamondStoreConfig {
    public string productId;
    public int diamonds;
    public string price;
}
