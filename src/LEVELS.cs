/*
 * Holds static level tables and shared colours. getLevels returns the level array that
 * LevelSelectManager turns into buttons. getLevelData and hasLevel both search those arrays for an
 * exact levelID string; getLevelData falls back to the first level when nothing matches.
 */
using UnityEngine;

public class LEVELS
{
    public static GAMERULES instance;
    public static Color COLOR_BOOSTER = new Color(1, 1, 0);
    public static Color COLOR_MOVING = new Color(1, 0, 1);
    public static Color COLOR_MOVING_2 = new Color(1, 0, 0);

    /// <summary>
    /// LevelButton uses this to number levels across areas, so the first level of area 2 would show
    /// 13.
    /// </summary>
    public static int NUM_LEVELS_PER_AREA = 12;
    public static int NUM_AREAS = 1;
    private static int NUM_LAPS = 4;

    /// <summary>
    /// LevelSelectManager writes the next-level fields of these shared LevelData objects, so those
    /// values persist for as long as the statics live.
    /// </summary>
    public static LevelData[] AREA_1_LEVELS = new LevelData[]
{
        new LevelData("A1", 0.85f, NUM_LAPS),
        new LevelData("A2", 1f, NUM_LAPS),
        new LevelData("A3", 1.7f, NUM_LAPS),
        new LevelData("A4", 1.2f, NUM_LAPS),
        new LevelData("A5", 1.25f, NUM_LAPS),
        new LevelData("A6", 1.25f, NUM_LAPS),
        new LevelData("A7", 1f, NUM_LAPS),
        new LevelData("A8", 1.75f, NUM_LAPS),
        new LevelData("A9", 1.5f, NUM_LAPS),
        new LevelData("A10", 1f, NUM_LAPS),                    
};

    public static string[] PLANET_NAMES = new string[7] { "Kepler-11e", "Nova 6", "BZ-341","Tillius","Phenum","Trexton K7","Ulix" };

    /// <summary>
    /// Channels are written as 0-255 values divided by 255 to fit Unity's 0..1 colour range.
    /// </summary>
    public static Vector3[] COLOR_EMISSIONS_CAMPAIGN = new Vector3[2]
    {
        new Vector3(255/255f, 17/255f, 82/255f),
        new Vector3(65/255f,255/255f,169/255f)
    };

    public static Vector3[] COLOR_EMISSIONS_CHARACTERS = new Vector3[4]
    {
        new Vector3(0,255/255f,205/255f),
        new Vector3(0,255/255f,0),
        new Vector3(0,38/255f,205/255f),
        new Vector3(100/255f,0,205/255f)
    };

    public static LevelData getLevelData(string levelID)
    {
        // Scans only the first area's array and compares levelID by exact string equality.
        for (int i = 1; i <= 1; i++)
        {
            LevelData[] levelDatas = getLevels(i);

            foreach (LevelData levelData in levelDatas)
            {
                if (levelData.levelID == levelID)
                {
                    return levelData;
                }
            }
        }
        // With no match it logs and returns the first level instead of null, so callers always
        // receive a LevelData.
        Debug.Log("ERROR GETTING LEVEL DATA");
        return LEVELS.AREA_1_LEVELS[0];
    }

    public static LevelData[] getLevels(int worldID)
    {
        System.Type type = typeof(LEVELS);
        // Reflection reads the public static field named AREA_1_LEVELS; for a static field the
        // object passed to GetValue is not used.
        return (LevelData[])type.GetField("AREA_" + 1 + "_LEVELS").GetValue(type);
    }

    public static bool hasLevel(string levelID)
    {
        // Unlike getLevelData, a miss returns false rather than substituting a level.
        for (int i = 1; i <= NUM_AREAS; i++)
        {
            LevelData[] levelDatas = getLevels(i);

            foreach (LevelData levelData in levelDatas)
            {
                if (levelData.levelID == levelID)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
