/// <summary>
/// Kind of pick-up that GameLogicManager.getCoin counts.
/// </summary>
public enum coinType {
    coin,
    diamond,
}
