using UnityEngine;

/// <summary>
/// Holds the bottom and first row references for level start.
/// </summary>
public class GameRowStart : MonoBehaviour
{
	public GameObject bottomRow;
	public GameObject firstRow;
	
	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
