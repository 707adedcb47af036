using UnityEngine;
using CalabashUtils;
/// <summary>
/// Holds one map model's data on its scene object.
/// </summary>
public class MapModel : MonoBehaviour {
    public MapModelInfo mapModelInfo;
	
    public MapModel()
    {

    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
