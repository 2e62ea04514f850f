using UnityEngine;

/// <summary>
/// Marker component with no behaviour; used only as an identifiable game-area object.
/// </summary>
public class GameArea : MonoBehaviour {

    // Use this for initialization
    void Start () {	
	}
	
	// Update is called once per frame
	void Update () {		
	}
}
