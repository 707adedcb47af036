/// <summary>
/// Kind of hit effect an AttackColliderFX plays.
/// </summary>
public enum FXType {
    Default,
    Laster,
}
