using UnityEngine;

public static class RandomUtil {

	/// <summary>
	/// Rolls 0..9999 and returns 1 plus the number of thresholds the roll is below, as
	/// GAMERULES.getPowerType counts.
	/// </summary>
	public static int getTierNumber(int[] thresholds){
		int chance = Random.Range(0, 10000);
		int tier = 1;

		for(int i = 0; i < thresholds.Length; i++){
			if(chance < thresholds[i])
				tier += 1;
		}

		return tier;
	}

	/// <summary>
	/// An int from first to tiers; tier k weighs (tiers - k + 1)^weight, so the higher the weight
	/// the likelier the lower tiers (weight 0 is even).
	/// </summary>
	public static int getTierWeightedList(int tiers, int first, float weight){
		if(tiers <= first)
			return first;

		float[] weights = new float[tiers - first + 1];
		float total = 0;
		for(int i = 0; i < weights.Length; i++){
			weights[i] = Mathf.Pow(weights.Length - i, weight);
			total += weights[i];
		}

		float roll = Random.Range(0f, total);
		for(int i = 0; i < weights.Length; i++){
			if(roll < weights[i])
				return first + i;
			roll -= weights[i];
		}

		return tiers;
	}
}
