using UnityEngine;

/// <summary>
/// Helperinen animaatio
/// </summary>
public class HelpArrow : MonoBehaviour {

    private float startPosX;
    private bool stateLeft;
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
    /// startPosX actually stores the arrow's Y position; the arrow bobs up 1 unit and back.
    /// </summary>
    public void startAnimation()
    {
        startPosX = arrow.transform.position.y;
        stateLeft = true;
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

        if (stateLeft)
        {
            dest = startPosX+1f;
            tweenTime = 0.25f;
            LeanTween.moveY(arrow, dest, tweenTime).setEaseOutCubic();
        }
        else
        {
            dest = startPosX;
            tweenTime = 0.4f;
            LeanTween.moveY(arrow, dest, tweenTime).setEaseInCubic();
        }
        

        stateLeft = !stateLeft;
        // The loop reschedules every 0.5 s, and only a destroyed arrow ends it. The 0.4 s return
        // tween fits inside that interval.
        LeanTween.delayedCall(0.5f, animate);
    }
}
