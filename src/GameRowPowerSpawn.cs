using UnityEngine;

/// <summary>
/// Holds per-spawn randomness ranges read elsewhere.
/// </summary>
public class GameRowPowerSpawn : MonoBehaviour
{
	public float randomnessX;
	public float randomnessY;

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
