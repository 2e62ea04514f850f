/*
 * Moves a platform back and forth along its local x axis between bounds derived from its width.
 * init resets the platform to its first recorded position, picks the starting direction and sets
 * isActive. Update moves the platform only after init has run.
 */
using UnityEngine;

public class PlatformMoving : MonoBehaviour
{

    public enum Direction
    {
        X, Y, Z
    }

    [Tooltip("Direction platform moves.")]
    public Direction direction;
    [Tooltip("Distance before changing direction.")]
    public float movingDistance = 4.25f;
    [Tooltip("Forward/Backward.")]
    public bool reverse = false;
    [Tooltip("Platform animates distance in both directions starting in the middle.")]
    public bool startCenter = true;
    [Tooltip("Time before changing direction.")]
    public float waitTime = 0;
    public float waitTimeBack = 0;
    public float startProgress = 0;
    public float moveSpeed = 3.0f;
    public float ID = -1;

    private float currentWait;
    private Vector3 moveTarget;
    public bool isActive;
    private LevelManager manager;
    private float timing;
    public float minX;
    public float maxX;
    private bool movingLeft;
    public bool randomized = true;

    private bool isSetup;
    private Vector3 startPos;

    // Use this for initialization
    void Start()
    {

    }

    public void init(bool leftDirection = false, float distance = -1f)
    {
        // The manager and start position are captured on the first init only, so later calls
        // return the platform to where it stood at that first call.
        if (!isSetup)
        {
            manager = FindObjectOfType<LevelManager>();
            startPos = transform.position;
            isSetup = true;
        }

        transform.position = startPos;
        // A distance of -1 keeps the current movingDistance.
        if (distance != -1)
            movingDistance = distance;
        timing = 0;

        movingLeft = false;


        // && binds before ||, so reverse alone always starts the platform moving left. Otherwise
        // it needs an ARCADE level with randomized set, plus either leftDirection or a 50% roll.
        if ((leftDirection || Random.Range(0, 2) == 0) && (manager.levelType == LevelManager.LevelTypes.ARCADE && randomized)||reverse)
        {
            movingLeft = true;
        }
     
        // Wider platforms get narrower limits: scale x 1.25 gives maxX 4.25, while scale x 2.25
        // gives 4.25 - 0.5 = 3.75 and minX -3.75.
        maxX = 4.25f - (transform.localScale.x - 1.25f) / 2;

        minX = -maxX;

        isActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isActive) return;
        float xvalue;

        if (movingLeft)
        {
            xvalue = transform.localPosition.x - (moveSpeed * Time.deltaTime);
            if (xvalue < minX)
            {
                xvalue = minX;
                movingLeft = false;
            }
        }
        else
        {
            xvalue = transform.localPosition.x + (moveSpeed * Time.deltaTime);
            // Overshoot is clamped to the bound and the direction flips. At moveSpeed 3 and 0.1 s
            // per frame, x 3.5 would reach 3.8, so it lands on 3.75 and the next frame moves left.
            if (xvalue > maxX)
            {
                xvalue = maxX;
                movingLeft = true;
            }
        }
        transform.localPosition = new Vector3(xvalue, transform.localPosition.y, transform.localPosition.z);
    }

    void OnTriggerEnter(Collider collider)
    {
    }
}
