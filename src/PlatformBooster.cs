/*
 * Blinks the two booster text parts between the booster colour and a copy at 60% alpha. Each part
 * runs its own repeating LeanTween timer, and the second part starts 0.075 s after the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformBooster : MonoBehaviour
{
    public int powerID;
    public GameObject boostPart1;
    public GameObject boostPart2;

    private Color defaultColor;
    private Color disabledColor;

    /// <summary>
    /// The first value is how long a part stays dim and the second how long it stays bright, so one
    /// cycle lasts 0.9 s.
    /// </summary>
    private float animationDuration1 = 0.7f;
    private float animationDuration2 = 0.2f;

    // Start is called before the first frame update
    void Start()
    {
        defaultColor = LEVELS.COLOR_BOOSTER;
        disabledColor = new Color(defaultColor.r, defaultColor.g, defaultColor.b, 0.6f);

        // Both parts start dim, so the first animate call on each one brightens it.
        boostPart1.GetComponent<Text>().color = disabledColor;
        boostPart2.GetComponent<Text>().color = disabledColor;

        animatePart1();
        LeanTween.delayedCall(0.075f, animatePart2);
    }

    void animatePart1()
    {
        // The null check ends the timer chain once the part has been destroyed; until then each
        // call schedules the next one.
        if (boostPart1 == null) return;
        float animationTime;

        if (boostPart1.GetComponent<Text>().color == defaultColor)
        {
            boostPart1.GetComponent<Text>().color = disabledColor;
            animationTime = animationDuration1;
        }
        else
        {
            boostPart1.GetComponent<Text>().color = defaultColor;
            animationTime = animationDuration2;
        }

        LeanTween.delayedCall(animationTime, animatePart1);
    }

    void animatePart2()
    {
        if (boostPart2 == null) return;
        float animationTime;
        if (boostPart2.GetComponent<Text>().color == defaultColor)
        {
            boostPart2.GetComponent<Text>().color = disabledColor;
            animationTime = animationDuration1;
        }
        else
        {
            boostPart2.GetComponent<Text>().color = defaultColor;
            animationTime = animationDuration2;
        }

        LeanTween.delayedCall(animationTime, animatePart2);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
