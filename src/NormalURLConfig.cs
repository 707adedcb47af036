/// <summary>
/// Row of the URL table: a web address under a key (shareTitleURL, shareImageUrl).
/// </summary>
[System.Serializable]
public class NormalURLConfig {
    public string key;
    public string URL;
}
