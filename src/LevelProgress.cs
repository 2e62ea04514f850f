/*
 * Per-level save record held in PlayerData. result starts at -1, the same value LevelButton uses
 * when no result is passed.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelProgress
{
    public string levelID = string.Empty;
    public float result = -1;
    public int numStars;
    public int levelVersion = 1;
    public bool completed;
    public int bestPosition = 4;
    public Recording ghostRecording;
}
