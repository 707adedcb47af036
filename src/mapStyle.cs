/// <summary>
/// Background style of a map.
/// </summary>
public enum mapStyle {
    None,
}
