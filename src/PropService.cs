/// <summary>
/// The props that a player holds.
/// </summary>
public class PropService {
    /// <summary>
    /// Gives the prop for time seconds.
    /// </summary>
    public void AcquireProp(PropType type, float time) {
    }
}
