using UnityEngine;

/// <summary>
/// Holds no behaviour; it only marks an object for emission change.
/// </summary>
public class ChangeEmission : MonoBehaviour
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
