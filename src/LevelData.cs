/*
 * One level's settings. The next-level fields stay -1 until level select fills them in.
 */
using UnityEngine;

public class LevelData
{
    public string levelID = string.Empty;
    public int nextLevelIndex = -1;
    public int nextLevelArea = -1;
    public float baseSpeed = 1;
    public bool flipLap;
    public float numLaps;

    /// <summary>
    /// The lap count arrives as an int and is stored in a float field.
    /// </summary>
    public LevelData(string _levelID, float _baseSpeed, int _numLaps, bool _flipLap = true)
    {
        levelID = _levelID;
        baseSpeed = _baseSpeed;
        numLaps = _numLaps;
        flipLap = _flipLap;
    }
}
