/*
 * Holds the placement limits that GameRowSingle reads and overwrites, and on Start may strip this
 * row's coins.
 */
using UnityEngine;

public class GameRowRules : MonoBehaviour
{
	public float randomnessX, randomnessY;
	public float roundingX, roundingY;
	public float snappingPointX, snappingPointY;
	
	public bool hasPowers = true;
	[Tooltip("Set to spawn random coins or boosters")]
	public bool isRandom = true;
	public bool randomDirection = false;
	public bool allowDuplicate = true;
	public int numCoins = 1;
	
	public bool changeHeight = false;
	public bool changeWidth = false;
	public bool changeDepth = false;
	
	public bool isDeath = false;
	
	public bool toggleCoins = false;
	
	public bool removeCoins = false;
	
	// Use this for initialization
	void Start()
	{
		float rand = Random.Range(0, 1000);
		// The int overload gives 0 to 999. Values from 386 to 999, about 61% of rows, set this
		// flag over any inspector value and destroy every PowerItem below the row.
		removeCoins = rand > 385;
		if(removeCoins)
		{
			if(GetComponentInChildren<PowerItem>())
			{
				var descendants = GetComponentsInChildren<PowerItem>();
				foreach(PowerItem child in descendants) 
				{
				   Destroy(child.gameObject);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
