/// <summary>
/// Row of the Halloween award list shown in the notice dialog.
/// </summary>
[System.Serializable]
public class ShowHallowmasAwardConfig {
    public int id;
    public string playerPartType;   // a PlayerPartType name
}
