/*
 * Holds shared tuning values as public static fields, such as speeds, spawn chances, recording
 * limits and level bounds. It also picks a random power type from weighted thresholds.
 */
using UnityEngine;


public class GAMERULES {

	public static GAMERULES instance;

    /// <summary>
    /// Sent as the version field of every DBHandler request.
    /// </summary>
    public static string VERSION = "0.1";

    //amount of percentage to complete for rewards for web and all
    public static float[] levelRewardTargets = new float[] { 1.50f, 1.00f };

    public enum AMMO_TYPES { BULLET };
    public enum ITEM_TYPES { COIN,TIME,COMBO,SHIELD,AIRSTRIKE};
    public enum POWER_TYPES {UNSET, BOOSTER, ITEM, JUMP};


    //number of highscores to download from the server
    public static int NUM_HIGHSCORES = 20;
    public static Color COLOR_HIGHSCORES_DEFAULT = Color.white;
    public static Color COLOR_HIGHSCORES_PLAYER = Color.yellow;
	
    public static float FORWARD_SPEED_DEFAULT=29f;
    public static float JUMP_FORCE_DEFAULT = 670f;

	//0-5000
	public static int COIN_CHANCE = 40;   
    public static int COIN_CHANCE_3 = 40; 
    //0-5000
    public static int POWER_CHANCE = 2500;

    public static int[] POWER_TIERS_JUMP = new int[] { 2500, 750 };
    public static int[] POWER_TIERS_COMBO = new int[] { 2500 };
    public static int[] POWER_TIERS_AIRSTRIKE = new int[] { 2500 };
    public static int[] POWER_TYPE_CHANCES = new int[] { 5000, 1250 };

    public static int BOOSTER_SCORE_BONUS = 25;

    //how often (lower = more accurate) a recording is saved
    public static int RECORDING_ACCURACY = 100;
    public static int RECORDING_FRAMESKIP = 1;
    public static int RECORDING_FRAMESKIP_AI = 1;
    public static int RECORDING_FRAMESKIP_INTERNET = 6;

    //how many frames of recording to save
    public static int RECORDING_MAXLENGHT = 60*10;

    public static float rowDifficultyIncrease = 10;
    public static int rowDifficultyMax = 10;
    public static float ROW_FLOOR_SIZE = 10;

    /// <summary>
    /// Static initializers run in textual order, so ROW_FLOOR_SIZE is already 10 here and this
    /// value is -40; moving that field below would make these two use 0.
    /// </summary>
    public static float ROW_CAMPAIGN_START_Z = -4 * ROW_FLOOR_SIZE;
    public static float ROW_CAMPAIGN_LAP_EXTRA = -4 * ROW_FLOOR_SIZE; //-4 default


    public static float AMMO_TARGET = 3;
    public static float AMMO_FREEZE_DURATION = 0.2f;

    public static float LEVEL_MIN_X = -4.55f;
    public static float LEVEL_MAX_X = 4.55f;

    /// <summary>
    /// Draws 0 to 9999 and counts the POWER_TYPE_CHANCES thresholds the draw falls under. With
    /// {5000, 1250}, a draw of 800 is under both and gives tier 3, JUMP; 3000 gives ITEM and 7000
    /// gives BOOSTER, which is 12.5%, 37.5% and 50%. Any tier above 3 keeps the BOOSTER default.
    /// </summary>
    public static POWER_TYPES getPowerType() {
        POWER_TYPES powerType = POWER_TYPES.BOOSTER;

        int chance = UnityEngine.Random.Range(0, 10000);

        int tier = 1;

        for (int i = 0; i < POWER_TYPE_CHANCES.Length; i++) {
            if (chance < POWER_TYPE_CHANCES[i]) {
                tier += 1;
            }
        }

        if (tier == 1)
        {
            powerType = POWER_TYPES.BOOSTER;
        }
        else if (tier == 2)
        {
            powerType = POWER_TYPES.ITEM;
        }
        else if (tier == 3) {
            powerType = POWER_TYPES.JUMP;
        }

        return powerType;
    }

}
