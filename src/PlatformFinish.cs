using UnityEngine;

/// <summary>
/// Holds only the state of the finish platform.
/// </summary>
public class PlatformFinish : MonoBehaviour
{
    [Tooltip("Set to true if level can be finished by colliding with platform.")]
    public bool extendedCollision = false;
    public bool isActive = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
