/*
 * One leaderboard entry; isPlayer compares its GUID with the local player's saved GUID.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class HighscoresUser
{
    public string playerGUID;
    public string playerName;
    public float playerResult;
    public string playerCharacter;
    public int playerPosition;

    //constructors
    public HighscoresUser(){ }

    public bool isPlayer()
    {
        return playerGUID == GameManager.playerData.playerGUID;
    }
}
