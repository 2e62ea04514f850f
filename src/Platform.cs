/*
 * Records a platform's starting transform and collider mode in Awake, so initPlatforms can restore
 * them before each run. startPlatforms then starts any PlatformMoving on the same object. The
 * trigger callbacks keep collision true while a Ball is inside the trigger.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public bool collision;

    public Vector3 startPos;
    public Quaternion startRotation;

    private bool inited;
    private Vector3 defaultScale;

    private LevelManager manager;

    private bool triggerState;

    public bool isSwitched;

    void Awake()
    {
        if (gameObject.GetComponent<Collider>())
        {
            // Saved so initPlatforms can undo any isTrigger change made during play.
            triggerState = gameObject.GetComponent<Collider>().isTrigger;
        }

        startPos = transform.position;
        defaultScale = transform.localScale;
        startRotation = transform.rotation;
        inited = true;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void initPlatforms()
    {
        manager = FindObjectOfType<LevelManager>();

        // inited is set only at the end of Awake; before that the saved values are still defaults,
        // so they are not applied.
        if (inited)
        {
            transform.position = startPos;
            transform.rotation = startRotation;
            transform.localScale = defaultScale;
        }

        if (GetComponent<Rigidbody>() != null)
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            // Making the Rigidbody kinematic with gravity off keeps physics from moving the
            // platform.
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        if (gameObject.GetComponent<Collider>())
        {
            gameObject.GetComponent<Collider>().isTrigger = triggerState;
        }
    }

    public void startPlatforms()
    {
        if (GetComponent<PlatformMoving>() != null)
        {
            GetComponent<PlatformMoving>().init();
        }
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.GetComponent<Ball>() != null)
        {
            collision = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.GetComponent<Ball>() != null)
        {
            collision = false;
        }
    }

    /// <summary>
    /// Returns true when any Euler angle is not exactly 0, 90, 180, 270 or 360. An x of 45 gives
    /// true, and so does 89.999, because the comparison is exact.
    /// </summary>
    public bool isAngled()
    {
        bool isAngled = false;
        if (transform.eulerAngles.x != 0 && transform.eulerAngles.x != 90 && transform.eulerAngles.x != 270 && transform.eulerAngles.x != 180 && transform.eulerAngles.x != 360)
            isAngled = true;

        if (transform.eulerAngles.y != 0 && transform.eulerAngles.y != 90 && transform.eulerAngles.y != 270 && transform.eulerAngles.y != 180 && transform.eulerAngles.y != 360)
            isAngled = true;

        if (transform.eulerAngles.z != 0 && transform.eulerAngles.z != 90 && transform.eulerAngles.z != 270 && transform.eulerAngles.z != 180 && transform.eulerAngles.z != 360)
            isAngled = true;

        return isAngled;
    }

}
