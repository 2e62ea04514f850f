/*
 * Rocks a phone object's local Y rotation between +25 and -25 degrees, each swing taking 0.45 s.
 * startAnimation starts the loop, and animate reschedules itself through LeanTween.delayedCall
 * every 0.45 s until isAnimating is cleared or the phone is gone; a stop takes effect on the next
 * call.
 */
using UnityEngine;

/// <summary>
/// Helperinen animaatio
/// </summary>
public class HelpPhone : MonoBehaviour {

    private float startPosY;
    private bool stateLeft;
    public GameObject phone;
    public bool isAnimating;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void Awake()
    {
    }

    public void startAnimation()
    {
        startPosY = phone.transform.position.y;
        stateLeft = true;
        isAnimating = true;
        animate();
    }

    public void animate()
    {
        if (phone == null || gameObject == null || !isAnimating)
        {
            return;
        }

        float delay = 0;
        float tweenTime = 0.3f;
        float dest;

        if (stateLeft)
        {
            dest = 25f;
            tweenTime = 0.45f;
            LeanTween.rotateLocal(phone, new Vector3(0f,dest,0f), tweenTime);
        }
        else
        {
            dest = -25f;
            tweenTime = 0.45f;
            LeanTween.rotateLocal(phone, new Vector3(0f, dest, 0f), tweenTime);
        }
        
        stateLeft = !stateLeft;
        LeanTween.delayedCall(0.45f, animate);
    }
}
