using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks a floor part platform.
/// </summary>
public class FloorPartPlatform : MonoBehaviour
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
