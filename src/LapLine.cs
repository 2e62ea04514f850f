using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the Text label shown on a lap line.
/// </summary>
public class LapLine : MonoBehaviour {

    public Text lapText;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
