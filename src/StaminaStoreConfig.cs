/// <summary>
/// Row of the stamina shop table: how much stamina a pack gives and its price in diamonds.
/// </summary>
[System.Serializable]
public class StaminaStoreConfig {
    public int id;
    public int goodsNumber;
    public int costNum;
    public string iconPath;
}
