/// <summary>
/// Choice of the character.
/// </summary>
public class RoleChangeWindow : UIWindowBase {
}
