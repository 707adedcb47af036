/// <summary>
/// Stops the animations under way when a run starts or ends; pooled objects that their callbacks
/// would have returned go back to the pool.
/// </summary>
public static class AnimPlayObjectController {
    public static void KillAll() {
        ObjectPool.instance.TakeBack(AnimSystem.StopAll());
    }
}
