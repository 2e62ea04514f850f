using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks a falling platform.
/// </summary>
public class PlatformFalling : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
