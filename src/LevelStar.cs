/*
 * Switches a star between its plain and glowing child objects, and can pop it in with a scale
 * tween that ends in the glowing state.
 */
using UnityEngine;

public class LevelStar : MonoBehaviour
{
    public GameObject starDefault;
    public GameObject starGlow;
    public bool isActive = false;

    // Use this for initialization
    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setActive()
    {
        isActive = true;
        starDefault.SetActive(false);
        starGlow.SetActive(true);

    }

    public void setInactive()
    {
        isActive = false;
        starDefault.SetActive(true);
        starGlow.SetActive(false);
    }

    public void animate()
    {
        float bigScale = 1.33f;
        // iTween calls animateNext by name when the 0.3 s grow to 1.33x finishes, so renaming that
        // method breaks the chain.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(bigScale, bigScale, bigScale), "time", 0.30f, "easeType", iTween.EaseType.linear, "oncomplete", "animateNext"));
    }

    void animateNext()
    {
        // The glow switches on as the star shrinks back to 1x over 0.25 s.
        GetComponent<LevelStar>().setActive();
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.25f, "easeType",  iTween.EaseType.easeInCubic));
    }
}
