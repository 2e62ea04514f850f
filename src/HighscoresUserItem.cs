/*
 * Fills one leaderboard row from a HighscoresUser and shows the local player in a highlight
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighscoresUserItem : MonoBehaviour
{
    public HighscoresUser userItem;
    public Text nameText;
    public Text resultText;

    // Use this for initialization
    void Start()
    {
    }

    public void init(HighscoresUser userItem)
    {
        this.userItem = userItem;

        if (userItem.isPlayer())
        {
            nameText.color = GAMERULES.COLOR_HIGHSCORES_PLAYER;
        }
        else
        {
            nameText.color = GAMERULES.COLOR_HIGHSCORES_DEFAULT;
        }

        resultText.color = nameText.color;
        resultText.text = "" + userItem.playerResult;
        // Position, a dot and the upper-cased name: position 3 with name "abc" shows "3.ABC".
        nameText.text = userItem.playerPosition + "." + userItem.playerName.ToUpper();
    }
}
