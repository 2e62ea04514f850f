/*
 * Gives a row's platform a random width and shifts it sideways and in depth from its current spot.
 * The chosen width also narrows the sideways range, and both limits are written back into the
 * shared GameRowRules.
 */
using UnityEngine;

public class GameRowSingle : MonoBehaviour
{
	public Transform platform;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	public void init(int currentDifficulty, GameRowRules rowRules)
	{
		float defaultSize = 1.33f;
		float newSize = defaultSize;
		float end = 7.5f;
		
		if(platform.gameObject.GetComponent<PlatformMoving>())
		{
			end = 4f;
			defaultSize = 1.25f;
			newSize = defaultSize;
		}
		
            int steps = 6;
            float increment = (end - defaultSize) / (float)steps;

            float randomFloat = RandomUtil.getTierWeightedList(steps, 1, 3f);
            newSize = defaultSize + (increment * randomFloat);
		
		// Example: a width of 1.33 + 2 × 1.028 = 3.39 is 2.06 wider than the default, so
		// randomnessX = 3.22 and snappingPointX = 1.97. Wider platforms get less sideways room.
		rowRules.randomnessX = 4.25f - (newSize - defaultSize) / 2;
		rowRules.snappingPointX = 3 - (newSize - defaultSize) / 2;
		
		float x = Random.Range(0, rowRules.randomnessX);
		if(rowRules.roundingX != 0)
		{
			float halfedValue = x / rowRules.roundingX;
			float rounded = Mathf.Round(halfedValue);
			x = rounded * rowRules.roundingX;
		}
		if(rowRules.snappingPointX != 0)
		{
			// An offset past the snapping point jumps to the full range, so 2.5 against a point of
			// 1.97 becomes 3.22. Platforms therefore sit either within the snapping point or at
			// the edge.
			if(x > (rowRules.snappingPointX))
			{
				x = rowRules.randomnessX;
			}
		}
		
		float z = Random.Range(0, rowRules.randomnessY);
		if(rowRules.roundingY != 0)
		{
			float halfedValue = z / rowRules.roundingY;
			float rounded = Mathf.Round(halfedValue);
			z = rounded * rowRules.roundingY;
		}
		if(rowRules.snappingPointY != 0)
		{
			if(z > (rowRules.snappingPointY))
			{
				z = rowRules.randomnessY;
			}
		}
		
             	int randX = Random.Range(0, 2);
            	if(randX == 0) x = -x;

            	int randZ = Random.Range(0, 2);
            	if(randZ == 0) z = -z;

	    	platform.position = new Vector3(platform.position.x + x, platform.position.y, platform.position.z + z);
		platform.localScale = new Vector3(newSize, platform.localScale.y, platform.localScale.z);
	}
}
