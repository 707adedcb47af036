/// <summary>
/// Whether an AnimSystem animation plays once or loops.
/// </summary>
public enum RepeatType {
    Once,
    Loop,
}
