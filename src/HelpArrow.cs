using UnityEngine;

/// <summary>
/// Helperinen animaatio
/// </summary>
public class HelpArrow : MonoBehaviour {

    private float startPosY;
    private bool stateUp;
    public GameObject arrow;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void Awake()
    {
    }

    /// <summary>
    /// The arrow bobs up 1 unit from its starting Y position and back.
    /// </summary>
    public void startAnimation()
    {
        startPosY = arrow.transform.position.y;
        stateUp = true;
        animate();
    }

    public void animate()
    {
        if (arrow == null)
        {
            return;
        }

        float delay = 0;
        float tweenTime = 0.3f;
        float dest;

        if (stateUp)
        {
            dest = startPosY+1f;
            tweenTime = 0.25f;
            LeanTween.moveY(arrow, dest, tweenTime).setEaseOutCubic();
        }
        else
        {
            dest = startPosY;
            tweenTime = 0.4f;
            LeanTween.moveY(arrow, dest, tweenTime).setEaseInCubic();
        }
        

        stateUp = !stateUp;
        // The loop reschedules every 0.5 s, and only a destroyed arrow ends it. The 0.4 s return
        // tween fits inside that interval.
        LeanTween.delayedCall(0.5f, animate);
    }
}
