/*
 * Sizes and places the three pairs of platforms in a hard double row when GameRow.buildRow calls
 * init; the second and third pairs copy the first pair's x, z and scale.
 */
using System;
using UnityEngine;

public class GameRowDoubleHard : MonoBehaviour
{
    public Transform leftPlatform;
    public Transform rightPlatform;
    public Transform leftPlaform2;
    public Transform rightPlaform2;
    public Transform leftPlaform3;
    public Transform rightPlaform3;
    

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void init(int currentDifficulty, GameRowRules rules)
    {
		float maxDif = 8.5f;
        int longestFlag = UnityEngine.Random.Range(0, 2);

        float difMin = 5.0f;
        int tiers = 5;
        // difStep is 0.7, and each side draws its own tier, so sizes run from 5 in steps of 0.7;
        // for example, tier 4 gives 7.1.
        float difStep = (maxDif - difMin) / tiers;
        int tierPositionLeft = RandomUtil.getTierWeightedList(tiers, 1, 1.5f);
        int tierPositionRight = RandomUtil.getTierWeightedList(tiers, 1, 1.5f);

        float leftSize = difMin + ((tierPositionLeft - 1) * difStep);
        float rightSize = difMin + ((tierPositionRight - 1) * difStep);

        // Half the time the two platforms trade z positions before anything else moves.
        if (longestFlag == 0)
        {
            float store = leftPlatform.position.z;
            leftPlatform.position = new Vector3(leftPlatform.position.x, leftPlatform.position.y, rightPlatform.position.z);
            rightPlatform.position = new Vector3(rightPlatform.position.x, rightPlatform.position.y, store);
        }

		// As in the easier double row, placing each centre at 5 minus half the size keeps each
		// outer end at ±5; size 7.1 centres at 1.45.
		float targetLeftPosition = 2.5f - 0.5f * (leftSize - difMin);
		float targetRightPosition = 2.5f - 0.5f * (rightSize - difMin);



        float switchHeight = 0;

        leftPlatform.position = new Vector3(-targetLeftPosition, leftPlatform.position.y, leftPlatform.position.z);
        rightPlatform.position = new Vector3(targetRightPosition, rightPlatform.position.y, rightPlatform.position.z);

        leftPlatform.localScale = new Vector3(leftSize, leftPlatform.localScale.y, leftPlatform.localScale.z);
        rightPlatform.localScale = new Vector3(rightSize, rightPlatform.localScale.y, rightPlatform.localScale.z);

        // Must run after the first pair is final, since the copies read its position and scale.
        leftPlaform2.position = new Vector3(leftPlatform.transform.position.x, leftPlaform2.transform.position.y, leftPlatform.transform.position.z);
        leftPlaform2.localScale = leftPlatform.localScale;
        rightPlaform2.position = new Vector3(rightPlatform.transform.position.x, rightPlaform2.transform.position.y, rightPlatform.transform.position.z);
        rightPlaform2.localScale = rightPlatform.localScale;

        leftPlaform3.position = new Vector3(leftPlatform.transform.position.x, leftPlaform3.transform.position.y, leftPlatform.transform.position.z);
        leftPlaform3.localScale = leftPlatform.localScale;
        rightPlaform3.position = new Vector3(rightPlatform.transform.position.x, rightPlaform3.transform.position.y, rightPlatform.transform.position.z);
        rightPlaform3.localScale = rightPlatform.localScale;
    }
}
