/// <summary>
/// Prop that the player can hold for a while.
/// </summary>
public enum PropType {
    Invincible,
    Magnet,
    MoreCoin,
    Quickness,
}
