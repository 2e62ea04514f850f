/*
 * Runs one racing ball, either the human player's or a replay of a recorded run, moving this
 * object toward negative z every frame. Update handles taps, speed, linecast collisions with row
 * parts, power items and bounce or booster platforms, the finish check and the timers of the
 * shield, time and combo powers. FixedUpdate counts physics frames, runs the freeze and boost
 * timers, and either samples the ball's x into a Recording or replays recorded x positions, jump
 * frames and boost frames from one. updatePlayerModel creates the sphere and sets sphereClass,
 * which init then uses to reset all per-run state and, for replays, load the recording's speed and
 * first event frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using MoreMountains.NiceVibrations;

public class Player : MonoBehaviour {

  /// <summary>
  /// True for the human-controlled ball, which reads taps, checks collisions, drives the camera and
  /// the ammo UI; false for a ball that only moves when a playback recording is set.
  /// </summary>
  public bool isPlayer = true;

  public GameObject sphere;

  private Rigidbody rb;
  private LevelManager manager;
  private Ball sphereClass;

  public float forwardSpeed;

  private float ballRadius;
  private bool isSetup;

  /// <summary>
  /// Resting height of the ball, set to 0.065 in init; non-player balls are held at or above it,
  /// and the bounce descent tweens back down to it.
  /// </summary>
  private float defaultY;
  
  public float currentSpeed;

  //Balloon Power
  private float bounceSpeed;
  private float bounceDistance;
  /// <summary>
  /// Total seconds of a bounce arc, recomputed in activateBounce; the first half rises and the
  /// second half falls.
  /// </summary>
  private float bounceDuration = 1f;
  public bool isBouncing;
  /// <summary>
  /// Kept so endBounce can pause a rise or fall tween that is still running.
  /// </summary>
  private LTDescr bounceAnimation;

  //Jump
  private bool isJumping;
  private bool jumpEnabled;

  public float jumpForce;
  /// <summary>
  /// Physics frame at which the next recorded jump is replayed; -1 means none is pending, and
  /// framecount never reaches -1 since it starts at 0 and only increments.
  /// </summary>
  private int currentJumpTime = -1;

  //Booster Power
  public bool isBoosting;
  /// <summary>
  /// Set when a boost starts while another is active, so the next endBoost only clears this flag
  /// and leaves isBoosting true.
  /// </summary>
  private bool delayedBoost;
  private float boostSpeed;
  private float boostDuration;

  private float distToGround;
  private Vector3 startRotation;
  private bool finished;

  public int playerID;

  //Recording
  private Transform playbackObjectTransform;
  public bool hasGhost;

  public Recording recording;
  public Recording ghostRecording;
  private Recording playbackRecording;
  private GameObject playbackObject;
  public bool isRecording;
  public bool isPlayback;
  private int frameskip;
  /// <summary>
  /// Kept as a float because FixedUpdate takes framecount modulo it to find sample boundaries.
  /// </summary>
  private float frameskipPlayback;

  /// <summary>
  /// Index of the next entry in playbackRecording.positionsX; frameStepTarget is that list's count.
  /// </summary>
  private int frameStep;
  private int frameStepTarget;
  private float frameStepFraction;

  /// <summary>
  /// Only its x is used: during playback Update snaps the object's x to the latest recorded sample.
  /// </summary>
  private Vector3 targetPosition;
  private float currentDirectionTarget;
  private float difference;
  private float interpolationValue = 1f;
  private float endDist = 0.1f;

  private float startPositionZ;
  private int jumpCounter;
  private int boostCounter;

  public int framecount;
  private int framecountTarget;
  private float frameDistance;
  private bool lastFrameAdded;

  /// <summary>
  /// Boosts collected toward the next ammo; increaseAmmo turns it into one ammo on reaching
  /// GAMERULES.AMMO_TARGET.
  /// </summary>
  public float ammoProgress;
  public int ammo;

  private bool ammoAnimating = false;
  private bool ammoBlinkDelay = false;

  private bool isFrozen;
  private float freezeTimer;

  //Power
  private bool thrusterActive;

  public bool powerShield;
  private float powerTimerShield;
  private float powerDurationShield = 5f;

  public bool powerTime;
  private float powerTimerTime;
  private float powerDurationTime = 3f;

  /// <summary>
  /// 1 outside a combo; itemEffect + 1 while a combo power is active.
  /// </summary>
  public float comboMultiplier;
  private float powerComboAlpha;
  public bool powerCombo;
  private float powerTimerCombo;
  private float powerDurationCombo = 10f;

  public AudioSource explodeSound;
  public AudioSource boostSound;
  public AudioSource bounceSound;
  public AudioSource thrusterSound;
  public AudioSource jumpSound;
  private float boostTimer;

  /// <summary>
  /// Bar tint when ammo is held (colorAmmo1) or still filling (colorAmmo2); blinkAmmo reads their
  /// alpha values.
  /// </summary>
  private Color colorAmmo1 = new Color (0.1f, 0.95f, 0.88f, 0.4f);
  private Color colorAmmo2 = new Color (1f, 1f, 1f, 0.2f);

  //Bounce
  private Color defaultEmissionColor;
  private bool bounceDelayed;
  private float bounceDelayTimer;

  //Settings
  private int currentBoostTime = -1;

  /// <summary>
  /// Can run more than once; isSetup is only true after the first full run, which is what limits
  /// the emission color capture below to the first call.
  /// </summary>
  public void init (int playerID = 0) {

    manager =  FindObjectOfType<LevelManager> ();
    rb = sphere.GetComponent<Rigidbody> ();
    // Layer 2 is Unity's built-in Ignore Raycast layer, so the default-mask linecasts and raycasts
    // below do not hit this object.
    gameObject.layer = 2;
    this.playerID = playerID;

    //set shield color
    if (!isSetup) {
      // Captured once, so a later init does not take the frozen tint as the default that unFreeze
      // restores.
      defaultEmissionColor = sphere.GetComponent<Renderer>().material.GetColor("_EmissionColor");
    }

    if (isPlayer) {
      GetComponent<CameraFollow> ().init();
      isPlayback = false;
    }

    // sphereClass is assigned in updatePlayerModel, which must have run before this.
    sphereClass.playerClass = this;
    sphereClass.setup ();
    sphereClass.init ();

    // With a playback recording the speed is left to updatePlaybackRecording below; otherwise it
    // is rounded from the character, e.g. baseSpeed 10 and a character speed of 1.26 give
    // Mathf.Round(12.6) = 13.
    if (playbackRecording == null) {
      if (manager.levelType == LevelManager.LevelTypes.CAMPAIGN) {
        
        //Campaign
        forwardSpeed = Mathf.Round (GameManager.currentLevelData.baseSpeed * sphereClass.character.getSpeed ());
      } 
      else {
        //Tutorial or Arcade
        forwardSpeed = Mathf.Round (sphereClass.character.getSpeed () * 1f);
      }
    }
    
    // These reset any power left from a previous run and its visuals; endBounce returns at once
    // when no bounce is active.
    endBounce ();
    endBoost ();
    endPowerShield ();
    endPowerTime ();

    ballRadius = sphere.GetComponent<Renderer>().bounds.size.x * 0.5f;

    defaultY = 0.065f;
    delayedBoost = false;

    // Must be set before endPowerCombo, which uses it as the resting alpha of the combo text.
    powerComboAlpha = 0.17f;

    endPowerCombo ();

    currentSpeed = 0.0f;

    jumpCounter = 0;
    boostCounter = 0;
    ammoProgress = 0;

    bounceDelayed = false;

    resetAmmoAnimation ();
    ammo = 0;

    // Half the collider's height, the base length of the ground ray in IsGrounded.
    distToGround = sphere.GetComponent<Collider>().bounds.extents.y;
    jumpEnabled = true;

    // Rule default scaled by the character's own jump factor.
    jumpForce = GAMERULES.JUMP_FORCE_DEFAULT;
    jumpForce *= sphereClass.character.jumpForce;

    finished = false;

    framecount = 0;
    targetPosition = transform.position;

    // Runs after jumpCounter and boostCounter are reset to 0, so replay event lookups start from
    // the first recorded entry.
    updatePlaybackRecording ();

    //initialize ammo ui
    if (isPlayer) {
      manager.UI_game.ammoBar.init ();
      updateAmmo (true);
    }

    unFreeze ();
    isSetup = true;
  }

  public void endPowerShield () {
    powerShield = false;

    sphereClass.shieldBlinking = false;
    sphereClass.setInvincible (false);
    // Undoes setShieldDragging from activatePower.
    manager.draggable.setDefaultDragging ();
  }

  public void endPowerCombo () {
    powerCombo = false;

    manager.UI_game.comboText.color = new Color (1f, 1f, 1f, powerComboAlpha);
    comboMultiplier = 1f;
  }

  public void endPowerTime () {
    powerTime = false;

    // Time.timeScale is global, so this restores normal speed for the whole game after the TIME
    // power's 0.6.
    Time.timeScale = 1.0f;
  }

  /// <summary>
  /// Restarts the looping thruster from its start and fades it in over 0.2 s; the fade still runs
  /// when sound is muted, but nothing is playing.
  /// </summary>
  public void playThruster () {
    thrusterActive = true;

    thrusterSound.time = 0.0f;
    thrusterSound.loop = true;

    if (!GameManager.playerData.soundMuted) {
      thrusterSound.Play ();
    }

    StartCoroutine (FadeVolume (thrusterSound, 1.0f, 0.2f));
  }

  /// <summary>
  /// Fades out over 0.2 s, then stops the clip, unless playThruster set thrusterActive again in the
  /// meantime, which thrusterComplete checks.
  /// </summary>
  public void stopThruster () {
    thrusterActive = false;
    StartCoroutine (FadeVolume (thrusterSound, 0.0f, 0.2f));
    LeanTween.delayedCall (0.2f, thrusterComplete);
  }

  void thrusterComplete () {
    if (!thrusterActive)
      thrusterSound.Stop ();
  }

  /// <summary>
  /// Forces the start volume to 0 when fading in to 1 and to 1 otherwise, then lerps each rendered
  /// frame; t grows by deltaTime / aTime, so at 60 fps with aTime 0.2 it grows about 0.083 per
  /// frame and the fade takes about 12 frames.
  /// </summary>
  IEnumerator FadeVolume (AudioSource target, float aValue, float aTime)
  {
    if (aValue == 1.0f) {
      target.volume = 0f;
    }
    else {
      target.volume = 1f;
    }

    float vol = target.volume;
    for (float t=0; t < 1f; t += Time.deltaTime / aTime) {
      target.volume = Mathf.Lerp (vol, aValue, t);
      yield return null;
    }
  }

  /// <summary>
  /// While frozen, FixedUpdate only counts freezeTimer up to GAMERULES.AMMO_FREEZE_DURATION and
  /// skips everything else, including frame counting.
  /// </summary>
  public void freeze () {
    isFrozen = true;
    sphere.GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color(0.69f, 0.9f, 0.9f, 1f));
    freezeTimer = 0.0f;
  }

  void unFreeze () {
    isFrozen = false;

    //visual
    sphere.GetComponent<Renderer>().material.SetColor("_EmissionColor", defaultEmissionColor);
  }

  //Recording Methods
  public void initRecording (Recording recording) {
    // Looked up here too because the player branch below reads manager.aiSpeedModifier.
    manager =  FindObjectOfType<LevelManager> ();
    endPlayback ();

    // The player records its own run; a non-player instead replays the given recording, and only
    // if it is ready, else it stays idle because Update returns while playbackRecording is null.
    if (isPlayer) {

      isRecording = true;
      this.recording = new Recording ();
      this.recording.setup();

      this.recording.characterID = sphereClass.character.characterID;
      // Rounded base × character × aiSpeedModifier; updatePlaybackRecording later copies this into
      // forwardSpeed of a replaying ball.
      this.recording.forwardSpeed = Mathf.Round (GameManager.currentLevelData.baseSpeed * sphereClass.character.getSpeed() * manager.aiSpeedModifier);

      this.recording.initDate ();
      frameskip = GAMERULES.RECORDING_FRAMESKIP_AI;
      this.recording.frameskip = frameskip;
    }
    else if (recording != null) {
      if (recording.isReady) {
        this.recording = recording;

        playbackRecording = recording;

        setPlaybackState (true);

        frameskipPlayback = recording.frameskip;
      }
    }
  }

  /// <summary>
  /// Turns this ball into a ghost replay; the layer keeps raycasts from hitting it.
  /// </summary>
  public void initGhostRecording (Recording ghostRecording) {
    this.ghostRecording = ghostRecording;
    hasGhost = true;

    playbackRecording = ghostRecording;
    setPlaybackState (true);
    gameObject.layer = 2;
  }

  void updatePlaybackRecording () {
    if (playbackRecording != null) {
      frameskipPlayback = playbackRecording.frameskip;
      playbackObjectTransform = transform;
      frameStepTarget = playbackRecording.positionsX.Count;
      forwardSpeed = playbackRecording.forwardSpeed;

      // Only frameskip values 1, 3, 4 and 6 change these tunings; any other value keeps the
      // previous ones.
      if (frameskipPlayback == 1) {
        endDist = 0.1f;
      }
      else if (frameskipPlayback == 3) {
        interpolationValue = 5.0f;
        endDist = 0.2f;
      }
      else if (frameskipPlayback == 4) {
        interpolationValue = 14.2f;
        endDist = 0.25f;
      }
      else if (frameskipPlayback == 6) {
        interpolationValue = 8.1f;
        endDist = 0.5f;
      }

      // Primes the first jump and boost frames; both require playbackRecording to be non-null.
      nextJumpEvent ();
      nextBoostEvent ();
    }
  }

  void setPlaybackState (bool val) {
    isPlayback = val;
  }

  //End of Recording Methods

  public void updatePlayerModel (int characterID) {
    // The model is created only once; later calls keep the existing sphere whatever characterID is
    // passed.
    if (sphere != null) {
      return;
    }

    // Loads the prefab at the path GameManager returns for this character and instantiates it.
    sphere = Instantiate (Resources.Load (GameManager.getPlayerCharacterModel (characterID), typeof (GameObject))) as GameObject;

    sphere.transform.eulerAngles = new Vector3 (0.0f, 90.0f, 0.0f);
    sphere.transform.position = new Vector3 (0.0f, defaultY, 0.0f);
    // Parented so that moving this transform along z and tweening its y carries the ball with it.
    sphere.transform.parent = transform;
    sphere.layer = 2;

    Rigidbody rb = sphere.GetComponent<Rigidbody>();
    // Rotation is frozen here and LateUpdate also restores startRotation every frame, so the ball
    // never visibly tilts.
    rb.constraints = RigidbodyConstraints.FreezeRotation;

    sphereClass = sphere.GetComponent<Ball> ();

    startRotation = sphere.transform.eulerAngles;

    if (!isPlayer) {
      // Replay balls play their boost sound at an eighth of full volume.
      boostSound.volume = 0.125f;
    }
  }

  void LateUpdate () {
    if (sphere != null) {
      //avoid tilting
      sphere.transform.eulerAngles = startRotation;
    }

    // A player ball that drops below y = -1 takes damage, on each frame it stays there until the
    // game is over.
    if (isPlayer && manager != null && !manager.isGameOver) {
      //check fall
      if (sphere.transform.position.y < -1) {
        sphereClass.doDamagePlayer (false);
      }
    }
  }

  /// <summary>
  /// Gates in order: setup done, not paused, race ready; then branch-specific gates for player and
  /// replay balls.
  /// </summary>
  void Update () {
    if (!isSetup) {
      return;
    }

    if (manager.gamePaused) {
      return;
    }

    if (!manager.raceReady) {
      return;
    }

    //check bouncing
    if (bounceDelayed) {
      bounceDelayTimer += Time.deltaTime;
      if (bounceDelayTimer > 0.2f) {
        bounceDelayed = false;
        resetBounce ();
        delayTrail ();
      }
    }

    //collsion limit
    if (!isPlayer) {
      // Replay balls are clamped to the level's x range.
      if (transform.position.x < GAMERULES.LEVEL_MIN_X) {
        transform.position = new Vector3 (GAMERULES.LEVEL_MIN_X, transform.position.y, transform.position.z);
      }
      else if (transform.position.x > GAMERULES.LEVEL_MAX_X) {
        transform.position = new Vector3 (GAMERULES.LEVEL_MAX_X, transform.position.y, transform.position.z);
      }
    }

    if (isPlayer) {
      // After game over the player ball stops updating unless it crossed the finish, in which case
      // it keeps rolling.
      if (manager.isGameOver && !finished) {
        return;
      }

      if (!manager.tutorialReady) {
        return;
      }

      if (!finished && Input.GetMouseButtonUp (0)) {

        // y is flipped to measure from the top, so the check below ignores taps in the top 12% and
        // in an 8% band at each side; on a 1080-wide screen x must lie between 86.4 and 993.6.
        Vector2 tapPos = new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        if (tapPos.y > Screen.height * 0.12f && tapPos.x > Screen.width * 0.08f && tapPos.x < Screen.width * 0.92f) {

          // With tilt controls and the tutorial done, the first tap starts the game instead of
          // jumping.
          if (!manager.gameStarted && GameManager.playerData.tiltControls && GameManager.playerData.tutorialCompleted) {
            manager.startGame ();
            return;
          }
          else {
            jump ();
          }
        }
      }

      if (!manager.gameStarted && !finished) {
        return;
      }
    } 
    else {

      if (sphere.transform.position.y < defaultY) {
        sphere.transform.position = new Vector3 (sphere.transform.position.x, defaultY, sphere.transform.position.z);
      }

      if (playbackRecording == null) {
        return;
      }

      // framecount is 0 until FixedUpdate has run once after init, so a replay waits for its first
      // physics step.
      if (framecount == 0) {
        return;
      }
    }

    // Eases toward forwardSpeed, faster when slowing (factor 15) than when speeding up (factor 4),
    // snapping within 0.1; e.g. from 0 toward 12 at 60 fps the first step is 12 × 4/60 = 0.8.
    if (currentSpeed < forwardSpeed) {
      currentSpeed = Mathf.Lerp (currentSpeed, forwardSpeed, Time.deltaTime * 4f);

      if (currentSpeed + 0.1f > forwardSpeed) {
        currentSpeed = forwardSpeed;
      }

    }
    else if (currentSpeed > forwardSpeed && !isBoosting) {
      // Slowing is skipped while boosting, so a boost's 1.5× speed holds until endBoost clears
      // isBoosting.
      currentSpeed = Mathf.Lerp (currentSpeed, forwardSpeed, Time.deltaTime * 15f);

      if (currentSpeed - 0.1f < forwardSpeed) {
        currentSpeed = forwardSpeed;
      }
    }

    //bounce speeds
    if (isBouncing) {
      // Overrides the easing: a bounce always runs at 1.75× forwardSpeed.
      currentSpeed = forwardSpeed * 1.75f;
    }

    //calculate future z
    float futureZ = transform.position.z;

    // The track runs toward negative z; futureZ is where the object would be at the end of this
    // frame.
    futureZ -= Time.deltaTime * currentSpeed;

    RaycastHit xHit;
    Vector3 start = new Vector3 (sphere.transform.position.x, sphere.transform.position.y, transform.position.z);

    Vector3 end = new Vector3 (sphere.transform.position.x, sphere.transform.position.y, futureZ);

    // Two linecasts offset 0.37 to each side of the ball sweep its left and right edges along this
    // frame's move.
    Vector3 linecastStart1 = new Vector3 (start.x - 0.37f, start.y, start.z);
    Vector3 linecastEnd1 = new Vector3 (end.x - 0.37f, end.y, end.z);

    Vector3 linecastStart2 = new Vector3 (start.x + 0.37f, start.y, start.z);
    Vector3 linecastEnd2 = new Vector3 (end.x + 0.37f, end.y, end.z);

    if (isPlayer && !finished) {

      // && binds before ||, so !isBouncing only guards the right-hand linecast; a hit on the left
      // line is handled even while bouncing.
      if (Physics.Linecast (linecastStart1, linecastEnd1, out xHit) || Physics.Linecast (linecastStart2, linecastEnd2, out xHit) && !isBouncing) {

        // A row part not yet hit damages the player, or is smashed while invincible; either way
        // the position is not advanced this frame.
        if (isPlayer && xHit.collider.GetComponent<GameRowPart> () && !xHit.collider.GetComponent<GameRowPart> ().isHit) {

          if (!sphereClass.isInvincible) {
            manager.doDamagePlayer ();
          }
          else {

            xHit.collider.GetComponent<GameRowPart> ().hit (sphere.transform.position, currentSpeed, manager.levelType == LevelManager.LevelTypes.ARCADE);
          }
        }
        else {
          // Any other hit does not block: an uncollected power item and a bounce or booster
          // platform trigger, then the ball moves on.
          if (xHit.collider.gameObject.GetComponent<PowerItem> () && !xHit.collider.gameObject.GetComponent<PowerItem> ().isCollected) {
            activatePower (xHit.collider.gameObject.GetComponent<PowerItem> ());
          }

          if (xHit.collider.gameObject.GetComponent<PlatformBounce> ()) {
            startBounce (xHit.collider.gameObject.GetComponent<PlatformBounce> ());
          }
          else if (xHit.collider.gameObject.GetComponent<PlatformBooster> ()) {
            startBoost (xHit.collider.gameObject.GetComponent<PlatformBooster> ());
          }

          // Replays take x from the latest recorded sample instead of keeping their own.
          if (isPlayback) {
            transform.position = new Vector3 (targetPosition.x, transform.position.y, futureZ);
          }
          else {
            transform.position = new Vector3 (transform.position.x, transform.position.y, futureZ);
          }
        }
      }
      else {
        if (isPlayback) {
          transform.position = new Vector3 (targetPosition.x, transform.position.y, futureZ);
        }
        else {
          transform.position = new Vector3 (transform.position.x, transform.position.y, futureZ);
        }
      }
    }
    else {
      if (isPlayback) {
        transform.position = new Vector3 (targetPosition.x, transform.position.y, futureZ);
      }
      else {
        transform.position = new Vector3 (transform.position.x, transform.position.y, futureZ);
      }
    }

    //check finish position at the last
    if (!finished && isPlayer) {
      // A finishPosition of -1 means no finish line; crossing it ends the game as a win once,
      // since finished stays true.
      if (manager.finishPosition != -1.0f) {
        if (futureZ < manager.finishPosition) {
          finished = true;
          manager.gameOver (true);
        }
      }
      manager.updatePosition ();
    }

    //Power State
    if (powerTime) {
      // Time.deltaTime is scaled by the 0.6 time scale, so the 3 s duration lasts 3 / 0.6 = 5 real
      // seconds.
      powerTimerTime += Time.deltaTime;

      if (powerTimerTime >= powerDurationTime) {
        endPowerTime ();
      }
    }

    if (powerShield) {
      powerTimerShield += Time.deltaTime;

      //Check Blink
      if (!sphereClass.shieldBlinking) {
        // Blinking starts once 1.5 s remain, at 3.5 s of the 5 s shield, and shieldBlinking keeps
        // it from restarting.
        if (powerDurationShield - powerTimerShield <= 1.5f) {
          sphereClass.shieldBlinking = true;
          sphereClass.blinkShield ();
          AudioManager.instance.playSound (AudioManager.SoundFiles.EXPIRE);
        }
      }

      if (powerTimerShield >= powerDurationShield) {
        endPowerShield ();
      }
    }

    if (powerCombo) {

      powerTimerCombo += Time.deltaTime;

      if (powerTimerCombo >= powerDurationCombo) {
        endPowerCombo ();
      }
    }
  }

  /// <summary>
  /// Applies the item's effect by type, then marks it collected and explodes it so the linecast
  /// check skips it afterwards.
  /// </summary>
  public void activatePower (PowerItem powerItem) {

    switch (powerItem.itemType) {
    case GAMERULES.ITEM_TYPES.SHIELD:
      //Shield
      powerTimerShield = 0.0f;
      powerShield = true;
      sphereClass.setInvincible (true);

      AudioManager.instance.playSound (AudioManager.SoundFiles.POWER_SHIELD);

      manager.draggable.setShieldDragging ();

      break;
    case GAMERULES.ITEM_TYPES.TIME:
      //Time
      powerTimerTime = 0.0f;
      powerTime = true;
      // Slows the whole game to 60% until endPowerTime restores it.
      Time.timeScale = 0.6f;

      AudioManager.instance.playSound (AudioManager.SoundFiles.POWER_TIME);
      break;
    case GAMERULES.ITEM_TYPES.COMBO:
      //Combo
      powerTimerCombo = 0.0f;

      // Collecting a combo while one is active only restarts its timer and multiplier; the pulse
      // loop is started once.
      if (!powerCombo) {
        powerCombo = true;
        animateCombo ();
      }

      // e.g. an itemEffect of 2 gives a ×3 multiplier.
      comboMultiplier = powerItem.itemEffect + 1;

      Color newColor = Color.yellow;
      newColor.a = 0.4f;

      manager.UI_game.comboText.color = newColor;
      AudioManager.instance.playSound (AudioManager.SoundFiles.POWER_COMBO);

      break;
	case GAMERULES.ITEM_TYPES.AIRSTRIKE:
			manager.activateAirstrike(powerItem.itemEffect);
			break;
    case GAMERULES.ITEM_TYPES.COIN:
      //Coin
      GameManager.playerData.numCoins++;
      GameManager.Save ();

      AudioManager.instance.playSound (AudioManager.SoundFiles.COIN);
      break;
    }

    powerItem.isCollected = true;
    powerItem.explode ();
  }

  /// <summary>
  /// Pulses the combo text with a 0.25 s zoom and reschedules itself every 0.505 s while powerCombo
  /// is true; endPowerCombo ends the loop.
  /// </summary>
  private void animateCombo () {

    if (!powerCombo) {
      return;
    }

    TweenCustom.Zoom (manager.UI_game.comboText.gameObject, 0.25f, 1.2f, 0.25f);

    if (powerCombo) {
      LeanTween.delayedCall (0.25f + 0.25f + 0.005f, animateCombo);
    }
  }

  /// <summary>
  /// Lerps the group's alpha from its current value to aValue over aTime seconds of scaled time.
  /// </summary>
  IEnumerator FadeCanvas (CanvasGroup cg, float aValue, float aTime)
  {
    float alpha = cg.alpha;

    for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime) {
      cg.alpha = Mathf.Lerp (alpha, aValue, t);
      yield return null;
    }
  }

  /// <summary>
  /// A fade to 0 waits while the combo is active, but t keeps advancing, so a combo outlasting
  /// aTime ends the loop with alpha unchanged.
  /// </summary>
  IEnumerator FadeCombo (float aValue, float aTime)
  {
    CanvasGroup cg = manager.UI_game.comboText.GetComponent<CanvasGroup> ();
    float alpha = cg.alpha;

    for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime) {
      if (aValue == 0) {
        if (powerCombo) {
          yield return null;
        }
        else {
          cg.alpha = Mathf.Lerp (alpha, aValue, t);
          yield return null;
        }
      }
      else {
        cg.alpha = Mathf.Lerp (alpha, aValue, t);
        yield return null;
      }

    }
  }

  public void explode () {
    if (!GameManager.playerData.soundMuted) {
      explodeSound.Play ();
    }
  }

  /// <summary>
  /// Each boost adds one progress; after GAMERULES.AMMO_TARGET boosts progress returns to 0 and one
  /// ammo is gained, with a tutorial prompt the first time items are available.
  /// </summary>
  public void increaseAmmo () {

    ammoProgress += 1;

    // Exact float equality holds because progress starts at 0 and only grows by whole steps.
    if (ammoProgress == GAMERULES.AMMO_TARGET) {
      ammo += 1;
      ammoProgress = 0;

      if (!GameManager.playerData.tutorial2Completed && manager.isItemAvailable) {
        manager.UI_game.beginTutorialFire ();
      }

      resetAmmoAnimation ();
      blinkAmmo ();
    }

    updateAmmo (true);
  }

  /// <summary>
  /// The bar is full while any ammo is held, else shows progress / AMMO_TARGET; the count is shown
  /// in the text only above 1.
  /// </summary>
  void updateAmmo (bool animate = true) {
    float ammoSize;

    if (ammo > 0) {
      ammoSize = 1f;
      manager.UI_game.ammoBar.remainingPanel.GetComponent<Image> ().color = colorAmmo1;
    }
    else {
      ammoSize = ammoProgress / GAMERULES.AMMO_TARGET;
      manager.UI_game.ammoBar.remainingPanel.GetComponent<Image> ().color = colorAmmo2;
    }

    // Before the game starts the bar is set without animation.
    if (!manager.gameStarted) {
      animate = false;
    }

    manager.UI_game.ammoBar.setSize (ammoSize, animate);

    string displayText = "AMMO";

    if (ammo > 1) {
      displayText += "("+ammo+")";
      manager.UI_game.ammoBar.cgText.alpha = 1.0f;
    }
    else {
      manager.UI_game.ammoBar.cgText.alpha = 0.5f;
    }

    manager.UI_game.ammoBar.ammoText.text = displayText;
  }

  /// <summary>
  /// Does nothing without items or while bouncing; with no ammo, blinks the bar and plays a sound,
  /// at most once per second via ammoAnimating.
  /// </summary>
  public void fire () {

    if (!manager.isItemAvailable) {
      return;
    }

    if (isBouncing) {
      return;
    }

    if (ammo > 0) {

      ammo -= 1;

      AudioManager.instance.playSound (AudioManager.SoundFiles.FIRE);
      updateAmmo (false);

      // Only the BULLET item spawns here, just ahead of the ball at ground level; ammo is spent
      // for any item type.
      if (GameManager.playerData.selectedItem == GAMERULES.AMMO_TYPES.BULLET) { 
        manager.spawnBullet (new Vector3 (sphere.transform.position.x, 0.0f, sphere.gameObject.transform.position.z - 0.2f));
      }

    }
    else if (!ammoAnimating) {
      //ammo not available
      ammoAnimating = true;
      blinkAmmo ();
      AudioManager.instance.playSound (AudioManager.SoundFiles.NO_AMMO);

      LeanTween.delayedCall (1.0f, resetAmmoAnimation);
    }
  }

  /// <summary>
  /// While ammoAnimating, reschedules itself every 0.2 s and alternates between dimmed and full
  /// alpha; when not animating, it sets the steady alpha for the current ammo state once.
  /// </summary>
  void blinkAmmo () {

    if (manager == null) {
      return;
    }

    float ammoBgAlpha = 1.0f;
    float ammoTextAlpha = 0.5f;
    float ammoAlpha = colorAmmo2.a;

    //success
    if (manager.UI_game.ammoBar.bgPanel.GetComponent<CanvasGroup> ().alpha == 1.0f && ammo == 0 && ammoAnimating) {
      ammoBgAlpha = 0.3f;
      ammoTextAlpha = 0.2f;
      ammoAlpha = 0.1f;
    }

    if (!ammoAnimating) {
      if (ammo > 0) {
        ammoAlpha = colorAmmo1.a;
      }
      else {
        ammoAlpha = colorAmmo2.a;
      }
    }
    else {
      LeanTween.delayedCall (0.2f, blinkAmmo);
    }

    manager.UI_game.ammoBar.bgPanel.GetComponent<CanvasGroup>().alpha = ammoBgAlpha;
    manager.UI_game.ammoBar.ammoText.GetComponent<CanvasGroup>().alpha = ammoTextAlpha;

    // Only alpha changes; the tint set by updateAmmo is kept.
    manager.UI_game.ammoBar.remainingPanel.GetComponent<Image> ().color = new Color (manager.UI_game.ammoBar.remainingPanel.GetComponent<Image> ().color.r, manager.UI_game.ammoBar.remainingPanel.GetComponent<Image> ().color.g, manager.UI_game.ammoBar.remainingPanel.GetComponent<Image> ().color.b, ammoAlpha);
  }

  void resetAmmoAnimation () {
    ammoAnimating = false;
  }

  void resetAmmoBlinkDelay () {
  }

  public void jump () {
    // && binds before ||, so the level's jump switch is ignored while an AI run is being recorded.
    if (manager.isGameOver || !manager.gameStarted || manager.jumpEnabled == false && !manager.isRecordingAI) {
      return;
    }

    if (manager.levelID == "A1" && isPlayer && !GameManager.playerData.tiltControls) {
      return;
    }

    if (!jumpEnabled) {
      return;
    }

    if (!IsGrounded ()) {
      return;
    }

    if (isBouncing) {
      return;
    }

    if (manager.draggable.hasFired) {
      return;
    }

    // Velocity is cleared and y reset to the start height so every jump starts alike and the same
    // force gives the same arc.
    rb.velocity = Vector3.zero;
    rb.useGravity = true;
    transform.position = new Vector3 (transform.position.x, manager.startPosBall.y, transform.position.z);

    rb.AddForce (Vector3.up * jumpForce);

    // A 0.3 s cooldown stops a second jump before the ball has left the ground.
    jumpEnabled = false;
    LeanTween.delayedCall (0.3f, enableJump);

    // The frame is stored so a replay jumps on the same frame.
    if (isRecording) {
      recording.addJump (framecount);
    }

    //tutorial
    if (manager.levelID == "A2" && !GameManager.playerData.hasJumped) {
      GameManager.playerData.hasJumped = true;
      GameManager.Save ();
    }
  }

  void enableJump () {
    jumpEnabled = true;
  }

  bool IsGrounded () {
    RaycastHit hit;
    bool grounded = false;

    // Casts down from the ball's centre for half its height plus 0.15 of margin.
    if (Physics.Raycast (sphere.transform.position, -Vector3.up, out hit, (distToGround + 0.15f))) 
    {
      grounded = true;
    }
    return grounded;
  }

  /// <summary>
  /// Each platform's powerList holds the players it has already boosted, so each player is boosted
  /// once per platform; replays pass ignoreID to force the recorded boost.
  /// </summary>
  public void startBoost (PlatformBooster booster, bool ignoreID = false) {

    if (this == null || sphereClass == null) {
      return;
    }

    GameRowPlatform parent;
    // The booster may sit directly under the platform or one level deeper.
    if (booster.gameObject.transform.parent.gameObject.GetComponent<GameRowPlatform>()) {
      parent = booster.gameObject.transform.parent.gameObject.GetComponent<GameRowPlatform> ();
    }
    else {
      parent = booster.gameObject.transform.parent.transform.parent.gameObject.GetComponent<GameRowPlatform> ();
    }

    if (parent.powerList.Contains (playerID) && !ignoreID) {
      return;
    }

    parent.powerList.Add (playerID);

    //visualize boost
    if (isPlayer) {
      bool ammoAdded = false;
      // If this boost completes an ammo (progress one short of target), the vibration is 85 ms
      // instead of 50 ms.
      if (ammoProgress == GAMERULES.AMMO_TARGET - 1 && manager.isItemAvailable) {
        ammoAdded = true;
      }

      if (isPlayer && GameManager.playerData.vibrate) {
        if (ammoAdded) {
          MMVibrationManager.AndroidVibrate (85);
        }
        else {
          MMVibrationManager.AndroidVibrate (50);
        }
      }
    }

    if (!GameManager.playerData.soundMuted) {
      boostSound.Play ();
    }

    sphereClass.boostParticles.Play ();

    if (isBoosting) {
      delayedBoost = true;
    }

    // e.g. a forwardSpeed of 12 becomes 18, held for boostDuration of 1 s of scaled time.
    float multiplier = 1.5f;

    boostDuration = 1f;

    boostTimer = 0;

    isBoosting = true;

    if (manager.levelType == LevelManager.LevelTypes.CAMPAIGN) {
      manager.increaseBonus (1.0f, false);
    }

    //calculate final speed
    currentSpeed = forwardSpeed * multiplier;

    if (isRecording) {
      recording.addBoost (framecount);
    }

    // Runs recorded for the AI do not earn ammo.
    if (isPlayer && !manager.isRecordingAI) {
      increaseAmmo ();
    }
  }

  /// <summary>
  /// Vibrates for 50 ms, unless the game is over or vibration is off.
  /// </summary>
  void delayedVibration () {
    if (manager.isGameOver) {
      return;
    }

    if (!GameManager.playerData.vibrate) {
      return;
    }

    MMVibrationManager.AndroidVibrate (50);
  }

  /// <summary>
  /// Stops the particles; while delayedBoost is set only that flag is cleared and the boost stays
  /// active.
  /// </summary>
  void endBoost () {

    if (this == null || sphereClass == null) {
      return;
    }

    sphereClass.boostParticles.Stop ();

    //call double effect
    if (delayedBoost) {
      delayedBoost = false;
      return;
    }

    isBoosting = false;
  }

  //Bounce
  public void startBounce (PlatformBounce bounce) {

    // Ignored while already bouncing or if this platform already bounced this player.
    if (this == null || sphereClass == null) {
      return;
    }

    if (isBouncing) {
      return;
    }

    if (bounce.gameObject.transform.parent.gameObject.GetComponent<GameRowPlatform>().powerList.Contains (playerID)) {
      return;
    }

    // The trail is left off while shielded.
    if (!powerShield) {
      sphereClass.trailRenderer.enabled = true;
    }

    isBouncing = true;
    bounce.activated = true;
    rb.useGravity = false;

    bounce.gameObject.transform.parent.gameObject.GetComponent<GameRowPlatform>().powerList.Add (playerID);
    // A bounce cancels any active boost, since it sets its own speed.
    endBoost ();

    if (!GameManager.playerData.soundMuted) {
      bounceSound.Play ();
    }

    float bounceEffect = 0;
    // Any other powerID leaves the effect at 0, so height and duration become 0.
    if (bounce.powerID == 1) {
      bounceEffect = 1f;
    }
    else if (bounce.powerID == 2) {
      bounceEffect = 1.75f;
    }
    else if (bounce.powerID == 3) {
      bounceEffect = 2.5f;
    }

    //bounce up
    activateBounce (bounceEffect);
  }

  /// <summary>
  /// e.g. effect 1.75 gives duration 3.5 s and height 8.75: the ball rises for 1.75 s, falls for
  /// 1.75 s, then endBounceTimer ends the bounce.
  /// </summary>
  void activateBounce (float effect) {

    if (this == null || sphereClass == null) {
      return;
    }

    // Stays invincible until resetBounce runs after the landing grace delay.
    sphereClass.setInvincible (true);

    rb.velocity = Vector3.zero;

    //distance calculation
    float distanceEffect = effect * 25f;

    bounceDistance = transform.position.z - distanceEffect;
    bounceDistance = Mathf.Round (bounceDistance / 10.0f) * 10.0f;

    //duration calculation
    bounceDuration = effect * 2f;

    //height calculation
    float bounceHeight = 5f;
    bounceHeight *= effect;

    // Moves the parent object, not the sphere; gravity is off so the rigidbody does not fight the
    // tween.
    bounceAnimation = LeanTween.moveY (gameObject, bounceHeight, bounceDuration / 2.0f).setEaseOutCubic();
    LeanTween.delayedCall (bounceDuration / 2.0f, animateDown);
    LeanTween.delayedCall (bounceDuration, endBounceTimer);

    //disable jump
    jumpEnabled = false;
  }

  void animateDown () {

    if (this == null || sphereClass == null) {
      return;
    }

    // A bounce already ended does not start the fall.
    if (!isBouncing) {
      return;
    }

    bounceAnimation = LeanTween.moveY (gameObject, defaultY, bounceDuration / 2.0f).setEaseInCubic();
  }

  void endBounceTimer () {
    if (!isBouncing) {
      return;
    }

    endBounce (true);
  }

  /// <summary>
  /// A timed end resets speed and, once the level has started, starts the 0.2 s grace timer; other
  /// calls skip both.
  /// </summary>
  void endBounce (bool isTimer = false) {

    if (!isBouncing) {
      return;
    }

    if (this == null || sphereClass == null) {
      return;
    }

    if (isTimer) {
      
      currentSpeed = forwardSpeed * 1f;

      if (manager.levelStarted) {
        bounceDelayTimer = 0.0f;
        bounceDelayed = true;
      }
    }

    jumpEnabled = true;
    isBouncing = false;
    sphereClass.boostParticles.Stop ();
    rb.useGravity = true;

    // Stops any rise or fall tween still running.
    bounceAnimation.pause ();
  }

  void delayTrail () {
    sphereClass.trailRenderer.enabled = false;
  }

  void resetBounce () {

    // A new bounce started during the grace delay keeps the ball invincible.
    if (isBouncing) {
      return;
    }

    sphereClass.setInvincible (false);
  }

  //End of Bounce
  void FixedUpdate () {
    if (!isSetup) {
      return;
    }

    if (manager.gamePaused) {
      return;
    }

    // Keeps running after game over, so a finished player ball and replays continue.
    if (!manager.gameStarted && !manager.isGameOver) {
      return;
    }

    // Returns before frame counting, so recording and replay both pause while frozen.
    if (isFrozen) {
      freezeTimer += Time.deltaTime;

      if (freezeTimer >= GAMERULES.AMMO_FREEZE_DURATION) {
        unFreeze ();
      }

      return;
    }
      
    if (isBoosting) {
      boostTimer += Time.deltaTime;

      if (boostTimer >= boostDuration) {
        endBoost ();
      }
    }

    // && binds before ||: a new sample is taken every frameskipPlayback frames or at the
    // recording's final frame count; with frameskip 4, frames 0, 4 and 8 read positionsX[0], [1]
    // and [2].
    if (framecount % frameskipPlayback == 0 || playbackRecording != null && framecount == playbackRecording.framecount) {

      if (isPlayback && frameStep < frameStepTarget) {
        targetPosition = new Vector3 (playbackRecording.positionsX[frameStep], sphere.transform.position.y, sphere.transform.position.z);
        frameDistance = Vector3.Distance (targetPosition, transform.position);
        frameStepFraction = 1.0f / frameskipPlayback;

        frameStep++;

        // After the last sample the replay keeps its final x and ends playback 2 s later.
        if (frameStep == frameStepTarget) {
          LeanTween.delayedCall (2.0f, endPlayback);
        }
      }
    }
    else {
      if (isPlayback) {
        frameStepFraction += 1.0f / frameskipPlayback;
      }
    }

    if (isRecording && framecount % frameskip == 0 && framecount >= frameskip) {
      recording.addPosition (sphere.transform.position.x);
    }

    // Incremented before the event checks, so recorded event frames are compared with the count
    // after this step.
    ++framecount;

    //manage jump function
    if (framecount == currentJumpTime) {
      // The replayed jump passes the same gates, e.g. it is dropped if the ball is not grounded,
      // but the next event is still loaded.
      jump ();

      nextJumpEvent ();
    }

    //manage boost function
    if (framecount == currentBoostTime) {
      // The booster is found by position; ignoreID lets it fire even if the platform's powerList
      // already holds this player.
      startBoost (manager.getBooster (transform.position), true);

      nextBoostEvent ();
    }
  }

  /// <summary>
  /// Loads the next recorded boost frame, or -1 when the list is used up; the counter advances
  /// either way.
  /// </summary>
  public void nextBoostEvent () {
    if (boostCounter < playbackRecording.boostTimes.Count) {
      currentBoostTime = playbackRecording.boostTimes[boostCounter];
    }
    else {
      currentBoostTime = -1;
    }

    boostCounter++;
  }

  /// <summary>
  /// Same stepping as nextBoostEvent but for jumps; playbackRecording.jumpTimes must be in
  /// ascending frame order or later jumps are missed.
  /// </summary>
  public void nextJumpEvent () {
    if (jumpCounter < playbackRecording.jumpTimes.Count) {
      currentJumpTime = playbackRecording.jumpTimes[jumpCounter];
    }
    else {
      currentJumpTime = -1;
    }

    jumpCounter++;
  }

  /// <summary>
  /// Clears playback; the object is destroyed only if a playbackObject is set.
  /// </summary>
  public void endPlayback () {
    setPlaybackState (false);

    if (playbackObject != null) {
      Destroy (gameObject);
    }
  }

  public void endRecording () {
    stopRec ();
  }

  /// <summary>
  /// Stores the frame count and finish time in the recording, then has the manager save it;
  /// recording must have been created by initRecording.
  /// </summary>
  void stopRec () {
    isRecording = false;

    recording.framecount = framecount;
    recording.finishTime = manager.timePassed;
    manager.saveRecordingAI ();
  }
}
