using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks an object as a tutorial finger.
/// </summary>
public class TutorialFinger : MonoBehaviour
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
