/// <summary>
/// Stops the animations under way when a run starts or ends.
/// </summary>
public static class AnimPlayObjectController {
    public static void KillAll() {
        AnimSystem.StopAll();
    }
}
