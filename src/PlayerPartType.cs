/// <summary>
/// Part of the player's look that can be unlocked.
/// </summary>
public enum PlayerPartType {
    Head,
    RoleSkin,
    TrailEffect,
}
