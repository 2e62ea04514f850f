using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks an object as a wall collider.
/// </summary>
public class WallCollider : MonoBehaviour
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
