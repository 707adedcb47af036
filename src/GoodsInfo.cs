/// <summary>
/// A shop product as the store reports it.
/// </summary>
public class GoodsInfo {
    public string productId;
    public string price;
}
