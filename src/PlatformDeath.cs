using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks a deadly platform.
/// </summary>
public class PlatformDeath : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
