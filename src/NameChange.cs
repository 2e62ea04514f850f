using UnityEngine;

/// <summary>
/// Expects a ProfileBox in the scene when the name field gains focus.
/// </summary>
public class NameChange : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void onFocus()
    {
        FindObjectOfType<ProfileBox>().focusName();
    }
}
