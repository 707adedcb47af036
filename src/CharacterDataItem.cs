/// <summary>
/// A friend from the social platform.
/// </summary>
public class CharacterDataItem {
    public string ID;
    public string nickName;
    public string headIcon;
}
