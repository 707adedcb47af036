/// <summary>
/// Keeps the animations started on scene objects.
/// </summary>
public static class AnimPlayObjectController {
    /// <summary>
    /// Stops every running animation.
    /// </summary>
    public static void KillAll() {
    }
}
