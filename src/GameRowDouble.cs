/*
 * Resizes and positions the left and right platforms of a two-platform row when GameRow.buildRow
 * calls init, leaving rows whose left platform moves to GameRow's own handling.
 */
using System;
using UnityEngine;

public class GameRowDouble : MonoBehaviour
{
    public Transform leftPlatform;
    public Transform rightPlatform;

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
        // Rows with a moving left platform keep their prefab sizes; GameRow offsets them instead.
        if (leftPlatform.gameObject.GetComponent<PlatformMoving>())
        {
            return;
        }

		float maxDif = 4.5f;
        int longestFlag = UnityEngine.Random.Range(0, 3);


        float difMin = 2.0f;
        int tiers = 5;
        // difStep is 0.5. With longestFlag 0 both sizes are 2 + (tier - 1) × 0.5; otherwise twice
        // that extra is split, with 60 to 100% going to the longer side. Example: tier 3 and
        // sideFlux 0.8 give 3.6 and 2.4.
        float difStep = (maxDif - difMin) / tiers;
        int tierPosition = RandomUtil.getTierWeightedList(tiers, 1, 1.75f);

        float leftSize = 0;
        float rightSize = 0;

        if (longestFlag == 0)
        {
            leftSize = difMin + ((tierPosition - 1) * difStep);
            rightSize = leftSize;
        }
        else if (longestFlag == 1)
        {
            float remain = (tierPosition - 1) * (difStep * 2);
            float sideFlux = 1 - UnityEngine.Random.Range(0, 0.4f);
            leftSize = difMin + (remain * sideFlux);
            rightSize = difMin + (remain * (1-sideFlux));
        }
        else
        {
            float remain = (tierPosition - 1) * (difStep * 2);
            float sideFlux = 1 - UnityEngine.Random.Range(0, 0.4f);
            rightSize = difMin + (remain * sideFlux);
            leftSize = difMin + (remain * (1-sideFlux));
        }

        // Placing each centre at 5 minus half the size keeps each outer end at ±5; size 3.6 puts
        // the left centre at -3.2.
        float targetLeftPosition = 4f - 0.5f * (leftSize - difMin);
        float targetRightPosition = 4f - 0.5f * (rightSize - difMin);

        float switchHeight = 0;
        // A whole-number offset, snapped to snappingPointY if set, moves one platform forward in z
        // and the other back by the same amount.
        if (rules.randomnessY != 0)
        {
            switchHeight = Mathf.Round(UnityEngine.Random.Range(0.5f, rules.randomnessY));
            if (rules.snappingPointY != 0)
            {
                switchHeight = Mathf.Round(switchHeight / rules.snappingPointY) * rules.snappingPointY;
            }
        }

        float leftZ = 0;
        float rightZ = 0;

        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            leftZ = switchHeight;
        }
        else
        {
            leftZ = -switchHeight;
        }
        rightZ = -leftZ;

        leftPlatform.position = new Vector3(-targetLeftPosition, leftPlatform.position.y, leftPlatform.position.z + leftZ);
        rightPlatform.position = new Vector3(targetRightPosition, rightPlatform.position.y, rightPlatform.position.z + rightZ);

        leftPlatform.localScale = new Vector3(leftSize, leftPlatform.localScale.y, leftPlatform.localScale.z);
        rightPlatform.localScale = new Vector3(rightSize, rightPlatform.localScale.y, rightPlatform.localScale.z);

    }
}
