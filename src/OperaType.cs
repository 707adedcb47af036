/// <summary>
/// Player operation kept in a replay record.
/// </summary>
public enum OperaType {
    Shoot,
    Shoot_left,
    Break,
    shrink,
    Extend,
    stay,
    swingLeft,
    swingRight,
    swingStop,
    resurgence,
    gameOver,
    playerDie,
}
