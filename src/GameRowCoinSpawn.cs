using UnityEngine;

public class GameRowCoinSpawn : MonoBehaviour
{
    public float randomnessX = 0;
    public GameObject tempCoin;

    /// <summary>
    /// The placeholder coin is removed when the scene loads, so only spawned coins remain.
    /// </summary>
    void Awake()
    {
        if (tempCoin != null)
        {
            Destroy(tempCoin);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
