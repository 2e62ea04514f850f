/*
 * Holds the player's saved profile and settings. Per-level progress is kept in a list that is
 * searched by level ID string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public string playerName;
    public string playerGUID;
    public bool publicResults;
    public int playerCharacter;
    public int selectedCombo;
    public int numCoins;

    public List<LevelProgress> levels;
    public List<int> unlockedCharacters;
    public List<int> unlockedMusic;
    public List<int> unlockedCombos;

    public bool tested;

    /// <summary>
    /// LevelSelectManager unlocks the first level of an area only when this is at least 1.
    /// </summary>
    public int areasUnlocked;
    public int lastAreaPlayed;

    public float dailyBest;

    public float highscore;

    public int dailyBestResetDay;

    public bool tutorialCompleted;
    public bool tutorial2Completed;

    public int adCount;
    public bool adsUnlocked;
    public int adDay;
    public int adYear;

    public bool showNotifications;
    public bool notificationShowed;

    public int startDay;

    public int[] awards;
    public int awardDate;

    public bool vibrate;

    public GAMERULES.AMMO_TYPES selectedItem;
    public int splashHintID;

    public bool tiltControls;

    public bool hasJumped;
    public bool hasSetup;

    public bool musicMuted;
    public bool soundMuted;

    /// <summary>
    /// Both lookups scan levels in order and stop at the first matching ID, so a duplicate ID hides
    /// later entries. levels must be non-null for the foreach.
    /// </summary>
    public bool hasLevelProgress(string ID)
    {
        foreach (LevelProgress levelProgress in levels)
        {
            if (levelProgress.levelID == ID)
                return true;
        }
        return false;
    }

    public LevelProgress getLevelProgress(string ID)
    {
        foreach (LevelProgress levelProgress in levels)
        {
            if (levelProgress.levelID == ID)
                return levelProgress;
        }
        // A missing entry gives null, which LevelSelectManager treats as an uncompleted level.
        return null;
    }
}
