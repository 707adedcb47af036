/// <summary>
/// Row of the Halloween "like us" award table: the part of the look it unlocks.
/// </summary>
[System.Serializable]
public class LikeHallowmasAwardConfig {
    public int id;
    public string playerPartType;   // a PlayerPartType name
}
