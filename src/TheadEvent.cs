/// <summary>
/// An event received on another thread, kept until the main thread dispatches it.
/// </summary>
public class TheadEvent {
    public System.Enum type;
    public object[] args;
}
