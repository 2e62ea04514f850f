/*
 * Gives the ground position of one of four start boxes.
 */
using UnityEngine;

public class StartBoxes : MonoBehaviour {

    public Transform startBox1;
    public Transform startBox2;
    public Transform startBox3;
    public Transform startBox4;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public Vector3 getStartPosition(int startID)
	{
        Transform startBox = null;
		if (startID == 1)
		{
			startBox = startBox1;
		}
		else if (startID == 2)
		{
			startBox = startBox2;
		}
		else if (startID == 3)
		{
			startBox = startBox3;
		}
		else if (startID == 4)
		{
			startBox = startBox4;
		}
        // Callers pass 1 to 4, since any other ID leaves startBox null; y is fixed at 0.065, and
        // only x and z come from the box.
        return new Vector3(startBox.position.x, 0.065f, startBox.position.z);
	}
}
