/*
 * Turns player input into sideways movement of the player sphere and into fire commands. With tilt
 * controls, the accelerometer sets the sphere's x directly. Otherwise a horizontal drag on the
 * lower screen moves it, at a speed set by set1d, set2d or set3d and clamped to minX..maxX; in
 * campaign levels a linecast stops it at walls. In both modes an upward swipe of 65 pixels fires
 * once per swipe, and on desktop so do Up or W. One of the set methods must run before reset(),
 * which reads manager, and reset() must run before Update can move anything, because it caches the
 * ball, its rigidbody and targetTransform.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public class Draggable : MonoBehaviour
{
    /// <summary>
    /// Smoothed accelerometer reading; Update lerps it toward the live value.
    /// </summary>
    private Vector3 acc;
    private float lastTilt = 0f;
    private float tiltStartY;
    private bool fireDisabled = false;
    public bool isTiltSetup = false;
    private float dragSpeed;
    private float dragSpeedMax;
    private Transform ballPosition;
    private Vector3 dragOrigin;
    private Vector3 move;
    private float distanceMovedX;
    private float distanceMovedZ;
    private float oldDistanceMovedX;
    private float oldDistanceMovedZ;
    private bool isDragging = false;
    private Ball ball;
    private Rigidbody rbPlayer;
    public bool hasFired = false;
    private bool tiltControls = true;
    private bool firstTap;
    private Vector3 lastPosition;
    public bool reverse;
    private LevelManager manager;
    private Vector2 lastThrowPosition;
    public bool throwForceAdded = false;
    List<Vector2> throwForces = new List<Vector2>();
    private Vector3 direction;
    private float ballRadius = -1f;
    private float dragSpeedRatio = 1.8f;
    private Transform targetTransform;
    private int numForces = 5;
    /// <summary>
    /// Limits for the sphere's x, symmetric around zero once either dragging mode sets them.
    /// </summary>
    private float minX = GAMERULES.LEVEL_MIN_X;
    private float maxX = GAMERULES.LEVEL_MAX_X;
    /// <summary>
    /// Swipe measurement: yDistTotal is the vertical distance from yStartPos. yResetPending blocks
    /// repeat fires until the next resetY, and yReleased marks that the mouse was released, so the
    /// next press starts a fresh swipe.
    /// </summary>
    private float yDistTotal;
    private Vector2 yStartPos;
    private bool yResetPending;
    private bool yReleased;
    // Use this for initialization
    void Awake()
    {
        
    }

    private void resetY()
    {
        // Starts a new swipe measurement at the current mouse position.
        yDistTotal = 0f;
        yResetPending = false;
        yReleased = false;
        yStartPos = Input.mousePosition;
    }

    public void resetDefaultTilt()
    {
        tiltStartY = Input.acceleration.y;
        isTiltSetup = true;
    }

    public void setDefaultDragging()
    {
        maxX = GAMERULES.LEVEL_MAX_X;
        minX = -maxX;
    }

    public void setShieldDragging()
    {
        maxX = 4.33f;
        minX = -maxX;
    }

    public void set3d()
    {
        manager = FindObjectOfType<LevelManager>();
        // Drag speed scales with camera distance: a camera at z 13.55 gives 34.1. The huge maximum
        // lets MoveTowards reach the target in a single frame.
        dragSpeed = manager.camera.gameObject.transform.position.z / 13.55f * 34.1f;
        dragSpeedMax = dragSpeed * 99999;
    }

    public void set2d()
    {
        manager = FindObjectOfType<LevelManager>();
        // The negative divisor turns a camera at negative z into a positive speed; z -13.55 gives
        // 19.5.
        dragSpeed = manager.camera.gameObject.transform.position.z / -13.55f * 19.5f;
        dragSpeedMax = dragSpeed * 999999;
    }

    public void set1d()
    {
        manager = FindObjectOfType<LevelManager>();
        // Speed comes from the z of the Camera1d object: z -7.1 gives 22. The step limit is 1.8
        // times that, 39.6 units per second, so here the sphere trails the finger.
        dragSpeed = GameObject.Find("Camera1d").gameObject.transform.position.z / -7.1f * 22f;
        dragSpeedMax = dragSpeed * dragSpeedRatio;
    }

    public void reset(bool delayed = false)
    {
        if (manager.levelType == LevelManager.LevelTypes.TIME)
        {
            acc = Vector3.zero;
        }
        else
        {
            // Time levels start tilt smoothing at rest; all other level types start at -0.14 on x.
            acc = new Vector3(-.14f, 0f, 0f);
        }

        ball = manager.sphere.GetComponent<Ball>();
        rbPlayer = ball.GetComponent<Rigidbody>();
        ballPosition = ball.transform;
        // -1 marks the radius as not yet measured, so half the width of the first ball seen is
        // taken and then kept.
        if (ballRadius == -1f)
        {
            ballRadius = ball.GetComponent<Renderer>().bounds.size.x * .5f;
        }
        targetTransform = manager.sphere.transform;
        // Setting the drag accumulators to the current position keeps the first drag from making
        // the sphere jump.
        distanceMovedX = targetTransform.position.x;
        distanceMovedZ = targetTransform.position.z;
        move = targetTransform.position;
        dragOrigin = Vector3.zero;
        firstTap = true;
        resetY();
        tiltControls = GameManager.playerData.tiltControls;
        fireDisabled = false;
        float delay = 0f;
        if (delayed)
        {
            delay = 0.5f;
        }
        // The zero tilt is sampled after the delay, which is 0 or 0.5 s.
        LeanTween.delayedCall(delay, resetDefaultTilt);
    }

    
void Update()
    {
        // Nothing happens before a set method has assigned manager, after game over, or before the
        // race is ready.
        if (manager == null)
        {
            return;
        }
        if (manager.isGameOver)
        {
            return;
        }
        if (!manager.raceReady)
        {
            return;
        }

        Vector2 mp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Without tilt controls, presses in the top 13% of the screen are ignored.
        if (mp.y > Screen.height * 0.87f && !tiltControls)
        {
            return;
        }
        bool firePressed = false;
        bool hasSwiped = false;
        
        float hudTransitionH = 0.5f;

        Vector2 touchPos = Vector2.zero;
        // Until the tutorial is ready, only a press in the lower half counts: it records the drag
        // origin and ends the tutorial. Any other input marks the mouse as released and skips the
        // frame.
        if (!manager.tutorialReady)
        {
            if (Input.GetMouseButton(0) && Input.mousePosition.y < Screen.height*hudTransitionH)
            {
                dragOrigin = Input.mousePosition;
                manager.endTutorial();
            }
            else
            {
                yReleased = true;
                return;
            }
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            if (Input.touches.Length > 0)
            {
                // Only the first touch inside the middle band, between 12% and 88% of the screen
                // width, is handled; break stops after it.
                foreach (Touch touch in Input.touches)
                {
                    if (touch.position.x> Screen.width*0.12f && touch.position.x<Screen.width*0.88f)
                    {

                        // In tilt mode, touches only feed the swipe measurement, and a new touch
                        // restarts it.
                        if (tiltControls == true)
                        {
                            touchPos = touch.position;

                            if (touch.phase == TouchPhase.Began)
                            {
                                hasFired = false;
                                dragOrigin = touch.position;
                                resetY();
                            }
                        }
                        else
                        {
                            // In drag mode, touches in the upper half are ignored.
                            if (touch.position.y > Screen.height * hudTransitionH)
                            {
                                if (touch.phase == TouchPhase.Began)
                                {

                                }
                            }
                            else
                            {

                                hasSwiped = true;
                                touchPos = touch.position;

                                // A new touch, or a missing origin, sets the drag origin, starts
                                // the game and restarts the swipe. The exception is a tutorial
                                // when tilt controls are saved.
                                if (touch.phase == TouchPhase.Began || dragOrigin == Vector3.zero)
                                {
                                    if (manager.isTutorial && GameManager.playerData.tiltControls == true)
                                    {
                                    }
                                    else
                                    {
                                        dragOrigin = touch.position;
                                        manager.startGame();
                                        resetY();
                                    }
                                }
                                else if (touch.phase == TouchPhase.Ended)
                                {
                                    // On release, the accumulators are set again to where the
                                    // sphere actually is.
                                    if (targetTransform.position != move)
                                    {
                                        distanceMovedX = targetTransform.position.x;
                                        distanceMovedZ = targetTransform.position.z;
                                        move = targetTransform.position;
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
            }
        }
        else
        {
            hasFired = false;
            // Desktop: while the button is up, or before there is any origin, the origin follows
            // the mouse, so the next press starts a drag without a jump.
            if (Input.GetMouseButton(0) == false || dragOrigin== Vector3.zero)
            {
                if (targetTransform.position != move)
                {
                    distanceMovedX = targetTransform.position.x;
                    distanceMovedZ = targetTransform.position.z;
                    move = targetTransform.position;
                }
                dragOrigin = Input.mousePosition;
            }
            else
            {

                if (manager.isTutorial && GameManager.playerData.tiltControls == true)
                {
                }
                else
                {
                    manager.startGame();
                    hasSwiped = true;
                    touchPos = Input.mousePosition;
                    // A press after a release restarts the swipe measurement from this point.
                    if (yReleased)
                    {
                       
                        resetY();
                    }
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (mp.y > Screen.height * hudTransitionH)
                {
                    
                    
                }
            }
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                firePressed = true;
            }
            if (Input.GetMouseButton(0) == false)
            {
                yReleased = true;
            }
        }
        if (hasSwiped || tiltControls)
        {
            // Moving more than one pixel below the start, or drifting more than 30 pixels sideways
            // in drag mode, restarts the measurement.
            if (touchPos.y + 1 < yStartPos.y)
            {
                resetY();
            }
            else if(!tiltControls && Vector2.Distance(new Vector2(touchPos.x, 0), new Vector2(yStartPos.x, 0))>30f)
            {
                resetY();
            }
            else
            {
                yDistTotal = touchPos.y - yStartPos.y;
            }
            
            float distanceNeeded = 65f;
            if (tiltControls)
            {
            }
            // Worked: a start at y 200 and a current y of 270 give 70, which is at least 65, so it
            // fires. yResetPending then blocks further fires until resetY, even while the finger
            // keeps rising.
            if (yDistTotal >= distanceNeeded && !yResetPending)
            {
                firePressed = true;
                yResetPending = true;
                hasFired = true;
            }
        }

        // While paused, fire only finishes the fire tutorial step and saves that it was completed;
        // all other input is dropped.
        if (manager.gamePaused)
        {
            if(manager.UI_game.tutorialFireActive && firePressed == true
                && manager.UI_game.isTut2Ready)
            {
                manager.UI_game.endTutorialFire();
                manager.playerClass.fire();
                GameManager.playerData.tutorial2Completed = true;
                GameManager.Save();
            }
            return;
        }
        if (tiltControls && manager.isTutorial && manager.tutorialReady)
        {
            Vector3 tiltDir = new Vector3(Input.acceleration.x, 0, 0f);
            // During the tilt tutorial, tilting past -0.3 on x starts the game and records the
            // tutorial as complete in analytics.
            if (tiltDir.x <= -0.3f)
            {
                manager.startGame();
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "TUTORIAL");
                manager.UI_game.endTiltTutorial();
            }
        }
        if (tiltControls && manager.gameStarted)
        {
            float targetX;
            Vector3 tiltDir = new Vector3(Input.acceleration.x, 0, 0f);
            // The factor 6 times deltaTime smooths the reading; at 60 frames per second each frame
            // closes about a tenth of the gap.
            acc = Vector3.Lerp(acc, tiltDir, Time.deltaTime * 6f); 

            float borderLimit = 0.25f;
            float x = acc.x;
            // The sign flips when the acceleration z is positive.
            if(Input.acceleration.z > 0)
            {
                x = -x;
            }
            
            float y = Mathf.Abs(Input.acceleration.y);

            // The value is clamped to ±0.25 and then mapped linearly and inverted onto ±maxX: x
            // -0.125 gives maxX*0.5, and x 0.25 gives -maxX.
            if (x < -borderLimit)
            {
                x = -borderLimit;

            }
            else if (x > borderLimit)
            {
                x = borderLimit;
            }
            
            if (x < 0)
            {
                targetX = maxX * (Mathf.Abs(x)/ borderLimit);
            }
            else
            {
                targetX = -maxX * (Mathf.Abs(x) / borderLimit);
            }

            // Tilt sets the position directly, without the drag step limit or the wall check.
            ballPosition.position = new Vector3(targetX, ballPosition.position.y, ballPosition.position.z); 
        }

        if (firePressed)
        {
                manager.playerClass.fire();
        }
        
        if (tiltControls)
        {
            return;
        }
        if (!manager.gameStarted)
        {
            return;
        }
        // On each drag frame the accumulator restarts from the actual x, and horizontal and
        // forward velocity are zeroed, keeping only the vertical component.
        if (hasSwiped)
        {
            distanceMovedX = targetTransform.position.x;
            resetPlayerVelocity();
        }

        if (manager.gameStarted==false || hasSwiped == false)
        {
            return;
        }

        // Mouse movement since the last frame, in viewport fractions. Multiplied by -1.25 and
        // dragSpeed: a 0.1 drag at speed 34.1 moves the target by -4.26.
        Vector3 dragDelta = manager.camera.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
        float xSpeedCoef = -1.25f;

        distanceMovedX += dragDelta.x * xSpeedCoef * dragSpeed;
        if (distanceMovedX > maxX)
        {
            distanceMovedX = maxX;
        }
        else if (distanceMovedX < minX)
        {
            distanceMovedX = minX;
        }
        move = new Vector3(distanceMovedX, 0f, 0f);

        float distDeltaSpeed = dragSpeedMax * Time.deltaTime;
        // The step in each frame is limited to dragSpeedMax times deltaTime.
        Vector3 moveTarget = Vector3.MoveTowards(targetTransform.position, move, distDeltaSpeed);
        Vector3 dir = new Vector3(moveTarget.x, 0f, 0f) - new Vector3(targetTransform.position.x, 0f, 0f);
        direction = dir.normalized;
        float castDistance = ballRadius * 1f + dir.magnitude;
        direction *= -1;

        RaycastHit hit;
        bool hasCollision = false;
        dir = new Vector3(moveTarget.x, 0f, 0f) - new Vector3(targetTransform.position.x, 0f, 0f);
        direction = dir.normalized;
        castDistance = ballRadius * 1f + dir.magnitude;
        // Campaign levels only: a linecast from the sphere along its move direction, with a length
        // of the radius plus this frame's step.
        if(manager.levelType == LevelManager.LevelTypes.CAMPAIGN)
        {
            Physics.Linecast(ballPosition.position, ballPosition.position - (castDistance * direction * -1f), out hit);
            if (hit.collider != null && hit.collider.gameObject.GetComponent<WallCollider>())
            {

                hasCollision = true;

                Vector3 difference;
                float posOffset = 0f;
                // Worked, with radius 0.5: for a wall 3 units to the right the offset is +0.5, so
                // the ball moves to the wall's x minus 0.5 and just touches it. A wall closer than
                // the radius gives an offset equal to the gap and leaves x unchanged.
                if (hit.point.x < ballPosition.position.x)
                {
                    if (ballPosition.position.x - hit.point.x > ballRadius)
                    {
                        posOffset = -ballRadius;

                    }
                    else
                    {
                        posOffset = -ballRadius * ((ballPosition.position.x - hit.point.x) / ballRadius); ;
                    }
                }
                else
                {
                    if (hit.point.x - ballPosition.position.x > ballRadius)
                    {
                        posOffset = ballRadius;

                    }
                    else
                    {
                        posOffset = ballRadius * ((hit.point.x - ballPosition.position.x) / ballRadius);
                    }
                }
                difference = new Vector3(hit.point.x, 0f, 0f) - new Vector3(ball.transform.position.x + posOffset, 0f, 0f);
                difference *= -1f;

                targetTransform.position += -difference;
                distanceMovedX = targetTransform.position.x;
            }
        }
        
        if (hasCollision)
        {
            // After a wall stop, the target becomes the current spot, so the next frame does not
            // push on.
            move = targetTransform.position;
        }
        else
        {
            targetTransform.position = new Vector3(moveTarget.x, targetTransform.position.y, targetTransform.position.z);
        }
        // The origin moves forward each frame, so the next delta covers only new movement.
        dragOrigin = Input.mousePosition;
    }

    void applyThrowForce()
    {
        // Gives one sideways push from the x travel across the last five samples in throwForces,
        // or fewer if fewer are stored, once per throwForceAdded latch; the list must hold at
        // least one sample.
        if (!throwForceAdded)
        {
            throwForceAdded = true;
            // coef is 11/5 = 2.2. Worked: a travel of 200 pixels gives 440, which is applied; 100
            // gives 220, which is below 275 and dropped; anything past ±1200 is capped.
            float coef = 11f / ((float)numForces);
            float maxSpeed = 1200f;
            float force = 0;
            float minSpeed = 275f;
            int from = 0;
            if (throwForces.Count > numForces)
            {
                from = throwForces.Count - numForces;
            }
            force = (throwForces[throwForces.Count - 1].x - throwForces[from].x);

            float forceZ = 0;
            force *= coef;
            if (Mathf.Abs(force) > maxSpeed)
            {
                if (force > 0)
                {
                    force = maxSpeed;
                }
                else
                {
                    force = -maxSpeed;
                }
            }
            if (Mathf.Abs(force) < minSpeed)
            {
                force = 0;
            }
            // forceZ starts at 0 and stays 0, so the push acts only along x.
            if (Mathf.Abs(forceZ) < minSpeed)
            {
                forceZ = 0;
            }
            if (reverse)
            {
                force = -force;
                forceZ = -forceZ;
            }
            rbPlayer.AddForce(new Vector3(force, 0f, forceZ));
            if (force != 0 || forceZ != 0)
            {
                ball.gameObject.transform.Find("ThrowParticles").gameObject.GetComponent<ParticleSystem>().Play();
            }
            // The samples are cleared after each push.
            throwForces = new List<Vector2>();
        }
    }

    void resetPlayerVelocity()
    {
        rbPlayer.velocity = new Vector3(0f, rbPlayer.velocity.y, 0f);
    }
}
