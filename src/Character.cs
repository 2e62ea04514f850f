/*
 * Holds one character's id, name, cost, speed factor and jump force as an asset, and derives its
 * displayed speed and score bonus.
 */
using UnityEngine;

[CreateAssetMenu]
public class Character : ScriptableObject
{
    public int characterID;
    public string characterName;
    public int characterCost;
    public float characterSpeed = 1f;
    public float jumpForce = 1f;

    public Character()
    {

    }

    /// <summary>
    /// For example, speed 1.2 gives 1.2^1.3 ≈ 1.27, which is shown as +27% score.
    /// </summary>
    public float getBonus()
    {

        return Mathf.Pow(characterSpeed, 1.3f);

    }

    public float getSpeed()
    {

        float characterFixedSpeed = GAMERULES.FORWARD_SPEED_DEFAULT * characterSpeed;

        return Mathf.Round(characterFixedSpeed);

    }
}
