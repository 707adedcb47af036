using UnityEngine;
using CalabashUtils;
/// <summary>
/// Holds difficulty data for a map section on a scene object.
/// </summary>
public class MapDifficultyLevel : MonoBehaviour {
    public MapDifficultyLevelInfo mapDifficultyLevelInfo;
    public MapDifficultyLevel()
    {

    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
