using UnityEngine;

/// <summary>
/// Shows its shadow only when it is raised off y = 0.
/// </summary>
public class PlatformDeathRow : MonoBehaviour
{
    public GameObject shadow;

    // Start is called before the first frame update
    void Start()
    {
        if (shadow != null)
        {
            if (transform.position.y != 0)
            {
                shadow.SetActive(true);
            }
            else
            {
                shadow.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
