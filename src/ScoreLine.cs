using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a highscore list, showing a rank with an ordinal suffix, or "PB" for the player's own
/// row.
/// </summary>
public class ScoreLine : MonoBehaviour
{
    public Text positionText;
    public float defaultY;
    void Awake()
    {
        // Forces the row to z = 7 on wake, whatever depth it was placed at.
        transform.position = new Vector3(transform.position.x, transform.position.y, 7);        
    }

    public void init(HighscoresUser user, bool isPlayer)
    {
        int pos = user.playerPosition;
        int suffixNumber = pos;
        // Ranks above 20 pick their suffix from the last digit, so 21 gives "21st" and 32 gives
        // "32nd"; 11 to 13 and 20 get "th".
        if (pos > 20)
            suffixNumber = suffixNumber % 10;

        if (isPlayer)
        {
            positionText.text = "PB";
        }
        else
        {            
            string suffix = "th";
            if (suffixNumber == 1) { suffix = "st"; }
            else if (suffixNumber == 2) { suffix = "nd"; }
            else if (suffixNumber == 3) { suffix = "rd"; }
            positionText.text = pos + suffix;
        }        
    }
}
