using UnityEngine;

/// <summary>
/// Holds data only, read by other code.
/// </summary>
public class PlatformBounce : MonoBehaviour
{
    public bool activated;
    public float bounceForce = 2.0f;

    public float powerID = 1f;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
