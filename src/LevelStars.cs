/*
 * Shows zero to three stars on a level tile, either set at once from a count or revealed with
 * LevelStar's tween.
 */
using UnityEngine;

public class LevelStars : MonoBehaviour
{
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void init(int numStars)
    {
        // All stars are cleared first, so a reused tile never keeps stars from an earlier call.
        // Counts above 3 show all three.
        star1.GetComponent<LevelStar>().setInactive();
        star2.GetComponent<LevelStar>().setInactive();
        star3.GetComponent<LevelStar>().setInactive();

        if (numStars > 0)
            star1.GetComponent<LevelStar>().setActive();

        if (numStars > 1)
            star2.GetComponent<LevelStar>().setActive();

        if (numStars > 2)
            star3.GetComponent<LevelStar>().setActive();
    }

    public void animate(int numStars)
    {
        for (int i = 1; i <= numStars; i++)
        {
            GameObject star = transform.Find("Padding").Find("star" + i).gameObject;
            // Stars already lit are skipped, so animate(3) after init(1) tweens only stars 2 and
            // 3.
            if (!star.GetComponent<LevelStar>().isActive)
                star.GetComponent<LevelStar>().animate();
        }
    }
}
