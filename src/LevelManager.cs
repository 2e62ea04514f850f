/*
 * Builds and runs one level scene, either an endless arcade run or a campaign race against
 * recorded AI opponents. Awake sets the global game state and calls setup, which spawns the
 * player, chooses a camera and wires the UI buttons and event handlers. In campaign, setup also
 * shifts the hand-placed platforms, copies them once per extra lap, and adds lap lines, a finish
 * line and start boxes. setup ends by calling init, and retry calls init again to reset the
 * per-run state and respawn the opponents. Update and FixedUpdate advance timers, damage blinking
 * and the arcade score, and gameOver settles records, stars and coin rewards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using UnityEngine.UI;

/// <summary>
/// Scene-wide controller reached through the static instance. Most fields are run state that init
/// resets and that Update, FixedUpdate and gameOver read.
/// </summary>
public class LevelManager : MonoBehaviour {

	/// <summary>
	/// No check tests TIME by name. Each branch compares against ARCADE or CAMPAIGN, so TIME
	/// follows the else side: setup's arcade branch and init's campaign branch.
	/// </summary>
	public enum LevelTypes
	{
		ARCADE,
		CAMPAIGN,
		TIME
	}

	/// <summary>
	/// setup assigns the camera field only for is3d (Camera3d) and is2d (Camera2d). With HORIZONTAL
	/// the camera must already be set in the inspector, because setup enables it and setCameraZoom
	/// moves it.
	/// </summary>
	public enum LevelAngles
	{
		is3d,
		is2d,
		HORIZONTAL
	}

	/// <summary>
	/// setCameraZoom multiplies the camera's z by 1.2, 1.4 or 1.6 for MEDIUM, LARGE or XL. DEFAULT
	/// leaves the camera where it is.
	/// </summary>
	public enum CameraZoom
	{
		DEFAULT,
		MEDIUM,
		LARGE,
		XL
	}

	/// <summary>
	/// Found by the name "ui_MenuBtn" in setup. Hidden by every init and shown again by gameOver.
	/// </summary>
	private Button menuBtn;
	private GameObject gameArea;
	private GameObject player;
	public Player playerClass;
	public GameObject sphere;

	/// <summary>
	/// Ball on the local player's sphere. It supplies the trail particles, the alpha used for the
	/// damage blink, and the character bonus used in arcade scoring.
	/// </summary>
	public Ball sphereClass;
	private Transform playerTransform;
	private HighscoresScreen highscoresScreen;
	/// <summary>
	/// Rigidbody of the player sphere. gameOver zeroes its linear and angular velocity when the run
	/// ends by crashing.
	/// </summary>
	private Rigidbody rbPlayer;

	public Toggle invertToggle;
	public Draggable draggable;
	public LevelTypes levelType;
	/// <summary>
	/// Arcade always sets this true. Campaign sets it true only when the scene holds a GameRowPart
	/// and levelID is not "A9".
	/// </summary>
	public bool isItemAvailable;

	public GameObject UI;
	public UI_game UI_game;

	/// <summary>
	/// Once true, gameOver returns early, and buildFloorPart, doDamagePlayer and the airstrike
	/// steps do nothing until init clears it.
	/// </summary>
	public bool isGameOver;
	/// <summary>
	/// Position of the GameArea captured in setup. Every init moves the area back here.
	/// </summary>
	private Vector3 startPosGame;
	public Vector3 startPosBall;

	/// <summary>
	/// Set by startGame and cleared by retry and gameOver. Scoring, the campaign timer and the
	/// trail delay only advance while it is true.
	/// </summary>
	public bool gameStarted;
	public bool gamePaused;
	/// <summary>
	/// Campaign only. initLevel calls restoreHit on each part so a retry starts with them restored.
	/// </summary>
	private GameRowPart[] gameRowParts;
	/// <summary>
	/// Campaign moving platforms. startGame calls init(false) on each when the race begins.
	/// </summary>
	private PlatformMoving[] gameRowMovingParts;

	/// <summary>
	/// Set by startLevel on the first Update or FixedUpdate tick after the game has started, and
	/// cleared by stopLevel.
	/// </summary>
	public bool levelStarted;

    private Platforms platforms;

    /// <summary>
    /// Collected after the level is built. init clears each booster's platform powerList, and
    /// getBooster searches this array.
    /// </summary>
    private PlatformBooster[] platformBoosters;

	//ARCADE

	public float characterMoveSpeed;
	public float characterMoveDistance;

	/// <summary>
	/// Singleton reference set by the first LevelManager to run setup.
	/// </summary>
	public static LevelManager instance;

	public LevelAngles levelAngle;

	/// <summary>
	/// Awake negates this field once, so an inspector value of 20 becomes -20, a downward speed.
	/// </summary>
	[Tooltip ("Set to override gravity, 10 minimum.")]
	public float maxFallingSpeed;

	/// <summary>
	/// Player x at the end of each init, after the start box has been placed.
	/// </summary>
	public float startPosX;

	/// <summary>
	/// Arcade score: distance score plus scoreExtra. gameOver adds scoreCombo and rounds the total
	/// before comparing it with record.
	/// </summary>
	public float score;
	private float scoreMultiplier;
	private float scoreExtra;
	/// <summary>
	/// Combo points gathered each physics step from the score gain times the combo multiplier.
	/// </summary>
	public float scoreCombo;
	/// <summary>
	/// Incremented by increaseBonus in arcade. Each count adds 0.1 to the combo multiplier in
	/// FixedUpdate.
	/// </summary>
	private float scoreComboCounter;
	/// <summary>
	/// Score from the previous physics step, so each step adds combo points only for the new gain.
	/// </summary>
	public float lastScore;
	/// <summary>
	/// Best arcade score, loaded from playerData.highscore in setup and raised by gameOver.
	/// </summary>
	public float record;

	/// <summary>
	/// Number of floor parts built since the last reset. buildFloorPart uses it for the default z
	/// and to choose which part shows the tutorial text.
	/// </summary>
	private int numFloorParts;

	[Tooltip ("Camera view size")]
	public CameraZoom cameraZoom;
	public Camera camera;

	/// <summary>
	/// Counts up once gameStarted is true. trailDisabled clears after 0.1 seconds.
	/// </summary>
	private float trailTimer;
	private bool trailDisabled;
	private bool animateFinish;
	/// <summary>
	/// Set to 1 by every init. damagePlayer removes one, and reaching zero explodes the player.
	/// </summary>
	public int hitpoints;
	public int hitpointsMax;
	public bool jumpEnabled;
	/// <summary>
	/// Time since the last non-fatal hit. Hits are ignored until it passes one second.
	/// </summary>
	private float hitpointsTimer;
	/// <summary>
	/// False during the invulnerability window after a hit. While false, Update blinks the sphere
	/// and damagePlayer ignores further hits.
	/// </summary>
	private bool hitpointsReady;
	/// <summary>
	/// Time since the sphere's alpha last toggled. Update toggles it every 0.07 seconds.
	/// </summary>
	private float blinkTimer;

	/// <summary>
	/// Original timer text colour, captured in setup before any change so resetScoreTextColor can
	/// restore it at 0.25 alpha.
	/// </summary>
	Color scoreTextColor;

	/// <summary>
	/// Created once in setup and kept across retries. init asks it for start positions 1 to
	/// numOpponents+1.
	/// </summary>
	GameObject startBoxes;

	/// <summary>
	/// Index of the next arcade row. buildGameRows derives the row's z from it and then increments
	/// it.
	/// </summary>
	private int gameRowNumber;
	/// <summary>
	/// Spacing along z between arcade rows.
	/// </summary>
	public float gameRowDistance;
	/// <summary>
	/// Arcade GameRow components in build order. removeGameRow takes rows out of it.
	/// </summary>
	private ArrayList gameRows;
	/// <summary>
	/// Floor parts in build order. buildFloorPart(true) destroys the part at index 0 before adding
	/// a new one at the end.
	/// </summary>
	private ArrayList floorParts;
	/// <summary>
	/// Position of the most recently built floor part. Campaign setup uses it to place the trailing
	/// floor.
	/// </summary>
	private Vector3 lastFloorPartPosition;
	public string lastRow;
	/// <summary>
	/// Reset to -1 by every init.
	/// </summary>
	public int lastRowDifficulty;
	/// <summary>
	/// Extra z offset added to every arcade row. init resets it to 0.
	/// </summary>
	public float extraDistanceRows;

	[Tooltip("Set true if no custom floor parts")]
	public bool buildFloor;

	//Scorelines

	public ScoresData scoresData;
	/// <summary>
	/// Lowest result among the periodic top entries received in TOP_UPDATED. -1 means no data yet,
	/// and gameOver then skips the refresh check.
	/// </summary>
	private float lowestTopScore;
	/// <summary>
	/// Set when new top-score data arrives. Update, or startLevel, rebuilds the score lines once
	/// and clears it.
	/// </summary>
	bool createLinesPending;

	//Tutorial

	public GameObject tutorialText;
	/// <summary>
	/// True while the drag or tilt tutorial is shown. The campaign timer does not run while it is
	/// set.
	/// </summary>
	public bool isTutorial;
	float tutorialTimer;
	/// <summary>
	/// In tilt mode, set 2.5 seconds after the tilt tutorial starts. Otherwise set when the drag
	/// tutorial ends or is skipped.
	/// </summary>
	public bool tutorialReady;

	bool tutorialFinished;
	bool followFinger;
	/// <summary>
	/// Screen x of the tutorial finger when setup ran.
	/// </summary>
	float startXfinger;

	//Raceready = delay between platform init and platform booster assign

	public bool raceReady;
	/// <summary>
	/// Counts up after each init. startGame is ignored until it passes 0.2 seconds and raceReady is
	/// set.
	/// </summary>
	float raceDelayTimer;

	//CAMPAIGN MODE

	public float timePassed;

	/// <summary>
	/// Compared against "A1", "A2", "A9" and "A10" for tutorial text, item availability and the
	/// next-level button.
	/// </summary>
	public string levelID;
	/// <summary>
	/// When the saved progress carries a different version, init marks the level incomplete (result
	/// -1) and stores this version.
	/// </summary>
	public int levelVersion;

	public int targetResult;

	/// <summary>
	/// z of the campaign finish line. Arcade sets it to -1.
	/// </summary>
	public float finishPosition;
	/// <summary>
	/// Current race place, from 1 up to numOpponents+1.
	/// </summary>
	int playerPosition;
	int lastPosition;
	/// <summary>
	/// Defaults to 3. setupRecordings indexes aiFileNames with it, so it cannot exceed that list's
	/// length of three.
	/// </summary>
	int numOpponents;
	/// <summary>
	/// Every GameRowPlatform in the scene. It is queried again after the lap copies are made and in
	/// each campaign init.
	/// </summary>
	GameRowPlatform[] allPlatforms;
	/// <summary>
	/// Transforms of the spawned AI opponents. init destroys and respawns them, and they stay null
	/// while recording.
	/// </summary>
	Transform[] aiPlayers;

	[Tooltip("Set to record AI movement, asset will be stored as temp_ai_recording. (Editor only)")]
	public bool isRecordingAI;
	public AISpeeds currentRecordingAI;
	public float aiSpeedModifier;

	/// <summary>
	/// While recording, the chosen speed picks the start box: FAST uses box 1, MEDIUM box 2 and
	/// SLOW box 3.
	/// </summary>
	public enum AISpeeds
	{
		SLOW,
		MEDIUM,
		FAST
	}

	/// <summary>
	/// Character model given to the player while recording AI movement.
	/// </summary>
	public int aiCharacterID;

	/// <summary>
	/// When set, setup loads no AI recordings and keeps the player's current model.
	/// </summary>
	public bool isReplay;

	Recording replay;

	/// <summary>
	/// Recordings found under Recordings/&lt;levelID&gt;/ in aiFileNames order. A file that cannot
	/// be loaded is skipped, so the list can be shorter than numOpponents.
	/// </summary>
	List<Recording> loadedRecordingsAI;
	Recording loadedRecording;
	List<string> aiFileNames;

	/// <summary>
	/// True while an airstrike sequence is firing. Further requests wait in pendingAirstrikes.
	/// </summary>
	bool airstrikeActive;
	/// <summary>
	/// Bullets fired in the current wave.
	/// </summary>
	int airstrikeCount;
	int airstrikeWaveCount;
	/// <summary>
	/// Bullets per wave, set to 6 by activateAirstrike.
	/// </summary>
	float airstrikeTarget;
	/// <summary>
	/// Number of waves in the current airstrike.
	/// </summary>
	int numAirstrikes;
	/// <summary>
	/// Item powers of airstrikes requested while one was active. They are started in arrival order,
	/// and init clears the list.
	/// </summary>
	List<int> pendingAirstrikes;

	/// <summary>
	/// Sets field defaults. For public serialized fields, values saved in the inspector replace
	/// these when Unity deserializes the component.
	/// </summary>
	public LevelManager()
	{
	
		characterMoveSpeed = 8f;
		characterMoveDistance = 7f;

		scoreMultiplier = 10f;

		trailTimer = -1f;
		trailDisabled = true;
		hitpointsMax = 3;
		jumpEnabled = true;
		levelVersion = 1;
		numOpponents = 3;

		aiSpeedModifier = 1f;

		// The order matters: setupRecordings maps opponent slot i to aiFileNames[i-1], and init
		// later reads the loaded list backwards.
		aiFileNames = new List<string>();
		aiFileNames.Add("SLOW");
		aiFileNames.Add("MEDIUM");
		aiFileNames.Add("FAST");
	}

	/// <summary>
	/// Entry point of the scene. It picks the global game state, then builds everything through
	/// setup, then overrides gravity.
	/// </summary>
	void Awake () {

		GameManager.init ();

		// Only ARCADE maps to the arcade state. Every other level type, TIME included, runs as
		// CAMPAIGN.
		if (levelType == LevelTypes.ARCADE) {
			GameManager.GAME_STATE = GameManager.GameStates.ARCADE;
        }
        else
        {
            GameManager.GAME_STATE = GameManager.GameStates.CAMPAIGN;
        }

		maxFallingSpeed = -maxFallingSpeed;

		setup ();

		// Keeps the current x and z of gravity and fixes its y at -50.
		Physics.gravity = new Vector3(Physics.gravity.x,-50f, Physics.gravity.z);

	}

	/// <summary>
	/// Each call instantiates a fresh Player prefab. It is used for the local player and for every
	/// AI opponent.
	/// </summary>
	public GameObject getPlayer() {

		return Instantiate(Resources.Load("prefabs/Player",(typeof(GameObject)))) as GameObject;
	}

	/// <summary>
	/// The bullet is parented to the Platforms object so it moves with the level. It starts with
	/// the player's current speed.
	/// </summary>
	public void spawnBullet(Vector3 position) {

		GameObject bullet_obj =  Instantiate(Resources.Load("prefabs/Bullet",(typeof(GameObject)))) as GameObject;
		bullet_obj.transform.parent = platforms.gameObject.transform;
		bullet_obj.transform.position = position;

		Bullet bullet = bullet_obj.GetComponent<Bullet>();
		bullet.init(playerClass.currentSpeed);

	}


	/// <summary>
	/// One-time scene construction, called from Awake. It must run before init because init uses
	/// the player, the camera, startBoxes and the UI bound here.
	/// </summary>
	public void setup() {

		GameManager.init ();

		// The first LevelManager registers itself as instance. A different one destroys its own
		// GameObject.
		if (instance == null) {

			instance = this;
		}
		else if (instance != this) {

			Destroy (gameObject);
		}

		// AI recording stays on only in the editor and only outside replays.
		if (!Application.isEditor || isReplay) {
			isRecordingAI = false;
		}

		gameArea = GameObject.Find ("GameArea");
        platforms = FindObjectOfType<Platforms>();

        UI.SetActive (true);

		scoreTextColor = UI_game.timer.GetComponent<Text>().color;

		// The recording label stays visible only when recording in a non-arcade level.
		if (!isRecordingAI || levelType == LevelTypes.ARCADE) {
			UI_game.recordingText.gameObject.SetActive (false);
		}

		// The local player gets CameraFollow, so the camera tracks it rather than any AI copy.
		player = getPlayer ();
		player.AddComponent<CameraFollow> ();
		playerClass = player.GetComponent<Player> ();
		playerClass.isPlayer = true;

		// Campaign construction: recolour the platforms, shift the track to its start offset, copy
		// it once per extra lap, then add floor, lap lines, finish line and start boxes.
		if (levelType == LevelTypes.CAMPAIGN) {
		
			ChangeEmission[] chEmission = FindObjectsOfType<ChangeEmission> ();
		
			foreach (ChangeEmission ch in chEmission) {
			
				bool isMoving = false;

				// A platform with a PlatformMoving child gets COLOR_MOVING. Every other platform
				// gets the current area's emission colour.
				if (ch.gameObject.transform.GetComponentInChildren<PlatformMoving>()) {
					isMoving = true;
				}

				Renderer[] objRenderers = ch.gameObject.GetComponentsInChildren<Renderer>();

				foreach( Renderer rend in objRenderers )
				{
					foreach (Material mat in rend.materials)
					{
						Color color = new Color ();
						// areaID is one-based, so area 1 reads index 0. getColorValues clamps
						// indexes past the end to the last entry.
						Vector3 cV = getColorValues (GameManager.areaID - 1);

						if (isMoving) {
							color.r = LEVELS.COLOR_MOVING.r;
							color.g = LEVELS.COLOR_MOVING.g;
							color.b = LEVELS.COLOR_MOVING.b;
							color.a = 1f;
						} else {
							color.r = cV.x;
							color.g = cV.y;
							color.b = cV.z;
							color.a = 1f;
						}

						mat.SetColor ("_EmissionColor", color);
					}
				}
			}

			GameManager.setupLevel (levelID, 1f, 1, false);
			log.a("setup: "+levelID, GameManager.currentLevelData.nextLevelIndex);

			// Without buildFloor, the first floor segment is built here, once. Levels with
			// buildFloor rebuild their floor on every init instead.
			if (!buildFloor) {
				initLevel ();
			}

			if (isReplay) {
			} else {
				setupRecordings ();
			}

			allPlatforms = FindObjectsOfType<GameRowPlatform> ();

			float endPos = 0f;


			// Finds the largest z among the platforms, counting only FloorPartPlatform ones when
			// the floor is not generated.
			float furthestPositionZ = -9999f;
			for (int i = 0; i < allPlatforms.Length; i++) {
				GameObject platform = allPlatforms [i].gameObject;

				if (buildFloor) {
				
					if (platform.transform.position.z >= furthestPositionZ) {
						furthestPositionZ = platform.transform.position.z;
					}

				} else {				

					if (platform.transform.position.z >= furthestPositionZ && platform.GetComponent<FloorPartPlatform> ()) {
						furthestPositionZ = platform.transform.position.z;
					}
				}
					
			}

			// Offset that moves the furthest platform to ROW_CAMPAIGN_START_Z × baseSpeed. For
			// example, with a target of 20 and the furthest platform at 5, every platform moves by
			// +15.
			float startZ = GAMERULES.ROW_CAMPAIGN_START_Z*GameManager.currentLevelData.baseSpeed - furthestPositionZ;

			float startPos = 0f;
			for (int i = 0; i < allPlatforms.Length; i++) {
				GameObject platform = allPlatforms [i].gameObject;
				platform.transform.position = new Vector3 (platform.transform.position.x, platform.transform.position.y, platform.transform.position.z + startZ);
			}




			// endPos starts at 0 and ends as the smallest z at or below zero, which marks the far
			// end of one lap.
			for (int i = 0; i < allPlatforms.Length; i++) {
				GameObject platform = allPlatforms [i].gameObject;

				if (buildFloor) {

					if (platform.transform.position.z <= endPos) {
						endPos = platform.transform.position.z;
					}

				} else {					
					
					if (platform.transform.position.z <= endPos && platform.GetComponent<FloorPartPlatform>()) {
						endPos = platform.transform.position.z;
					}
				}

			}

			// startPos begins at the far end of the first lap. The lap loop below moves it outward
			// to the last copied platform.
			startPos = endPos;

			if (!buildFloor) {
				endPos -= GAMERULES.ROW_FLOOR_SIZE;
			}

			// endPos becomes the negative per-lap stride: lap end, minus one floor size when the
			// floor is not generated, minus the start offset.
			endPos -= GAMERULES.ROW_CAMPAIGN_START_Z * GameManager.currentLevelData.baseSpeed;

			float posMod = 0f;
			// A level with numLaps N gets N-1 copies. The lap lines show the laps still to go:
			// with 3 laps, copy 1 shows "2" and copy 2 shows "1".
			for (int i = 1; i < GameManager.currentLevelData.numLaps; i++) {

				GameObject lapLineObj = Instantiate (Resources.Load ("prefabs/Platforms/Campaign/LapLine", (typeof(GameObject)))) as GameObject;
				LapLine lapLine = lapLineObj.GetComponent<LapLine> ();
				lapLine.lapText.text = ((GameManager.currentLevelData.numLaps - (i))).ToString ();

				// Uses startPos as it stands before this copy, so each lap line sits half the lap
				// gap beyond the far end of the track built so far.
				lapLineObj.transform.position = new Vector3 (0f, 0f, startPos + GAMERULES.ROW_CAMPAIGN_LAP_EXTRA * GameManager.currentLevelData.baseSpeed/2f);
				lapLineObj.transform.parent = platforms.gameObject.transform;

				bool flipLap = false;
				// With flipLap, copies where i+1 is even (i = 1, 3, …) mirror x. Single platforms
				// with flipPlatform also mirror on those copies.
				if (GameManager.currentLevelData.flipLap && (i+1) % 2 == 0) {
					flipLap = true;
				}

				for (int a = 0; a < allPlatforms.Length; a++) {

					GameObject platform = allPlatforms [a].gameObject;

					GameObject platformDup = (GameObject) Instantiate (platform);
					platformDup.transform.parent = platforms.gameObject.transform;

					posMod = i * (GAMERULES.ROW_CAMPAIGN_LAP_EXTRA*GameManager.currentLevelData.baseSpeed);
					// Copy i is shifted by i × (endPos + LAP_EXTRA × baseSpeed). endPos is
					// negative, so later copies lie further along negative z.
					float posZ = endPos*i + posMod;

					float newPosX = platform.transform.position.x;

					if (flipLap || (platform.GetComponent<GameRowPlatform> ().flipPlatform && (i+1) % 2 == 0)) {
						newPosX = -newPosX;
					}


					platformDup.transform.position = new Vector3 (newPosX, platform.transform.position.y, platform.transform.position.z + posZ);

					// Tracks the most negative z reached by any copy. The finish line is placed
					// from it.
					if (platformDup.transform.position.z < startPos) {
						startPos = platformDup.transform.position.z;
					}
				}

				// Bridges the lap gap with ceil(LAP_EXTRA × baseSpeed / FLOOR_SIZE) + 1 floor
				// parts. For example, a gap of 25 with a floor size of 10 gives 3 + 1 = 4 parts.
				if (!buildFloor) {

					float numPosMod = Mathf.Abs (Mathf.Ceil ((GAMERULES.ROW_CAMPAIGN_LAP_EXTRA * GameManager.currentLevelData.baseSpeed) / GAMERULES.ROW_FLOOR_SIZE));
					numPosMod++;//Add one platform extra

					for (int p = 0; p < numPosMod; p++) {

						// The value is positive here because buildFloorPart negates any explicit
						// start position.
						float posZ = -endPos * i - GAMERULES.ROW_CAMPAIGN_START_Z*GameManager.currentLevelData.baseSpeed - ((i-1) * GAMERULES.ROW_CAMPAIGN_LAP_EXTRA*GameManager.currentLevelData.baseSpeed);
						posZ += p * GAMERULES.ROW_FLOOR_SIZE;
					

						buildFloorPart (false, posZ);

					}
				}

			}

			// Adds 15 more floor parts stepping backwards one floor size at a time, starting from
			// the last built part shifted by one lap stride.
			if (!buildFloor) {

				float numFloorParts = 15;
				float myLastFloorPartPosition = lastFloorPartPosition.z + endPos;

				for (int f = 0; f < numFloorParts; f++) {

					float posZ = myLastFloorPartPosition - (f * GAMERULES.ROW_FLOOR_SIZE);
					buildFloorPart (false, -posZ);

				}



			}



			// The finish line sits half a lap gap beyond the last copied platform, scaled by
			// baseSpeed.
			finishPosition = startPos + GameManager.currentLevelData.baseSpeed*(GAMERULES.ROW_CAMPAIGN_LAP_EXTRA/2f);
			GameObject finishLineObj = Instantiate (Resources.Load ("prefabs/Platforms/Campaign/FinishLine", (typeof(GameObject)))) as GameObject;

			finishLineObj.transform.position = new Vector3 (0f, 0f, finishPosition);
			finishLineObj.transform.parent = platforms.gameObject.transform;

			if (startBoxes == null) {
				startBoxes = Instantiate (Resources.Load ("prefabs/Platforms/Campaign/StartBoxes", (typeof(GameObject)))) as GameObject;
				startBoxes.transform.position = Vector3.zero;
				startBoxes.transform.parent = platforms.gameObject.transform;
			}

			if (FindObjectOfType<GameRowPart> () && levelID != "A9") {
				isItemAvailable = true;
			} else {
				isItemAvailable = false;
			}


			// Queried again after the lap copies exist, so the arrays include the duplicated
			// parts, platforms and movers.
			gameRowParts = FindObjectsOfType<GameRowPart> ();

			allPlatforms = FindObjectsOfType<GameRowPlatform> ();

			gameRowMovingParts = FindObjectsOfType<PlatformMoving> ();

		} else {

			buildFloor = true;
			isItemAvailable = true;
		}

		// Recording uses the inspector's aiCharacterID and forces drag controls. Replays keep
		// whatever model is already applied.
		if (isRecordingAI) {
			playerClass.updatePlayerModel (aiCharacterID);
			GameManager.playerData.tiltControls = false;
		} else {
			if (!isReplay) {
				playerClass.updatePlayerModel (GameManager.playerData.playerCharacter);
			}
		}

		// Both scene cameras and their AudioListeners are turned off first. Only the camera chosen
		// below is enabled, which keeps a single listener active.
		GameObject.Find ("Camera2d").GetComponent<Camera> ().enabled = false;
		GameObject.Find ("Camera2d").GetComponent<Camera> ().GetComponent<AudioListener> ().enabled = false;

		GameObject.Find ("Camera3d").GetComponent<Camera> ().enabled = false;
		GameObject.Find ("Camera3d").GetComponent<Camera> ().GetComponent<AudioListener> ().enabled = false;

		if (levelAngle == LevelAngles.is3d) {
			init3d ();
		} else if (levelAngle == LevelAngles.is2d) {
			init2d ();
		}

		draggable = gameArea.GetComponent<Draggable> ();

		// The local player always takes index 0. AI opponents take 1 to numOpponents in init.
		playerClass.init (0);

		playerTransform = player.transform;

		sphere = playerClass.sphere;
		sphereClass = sphere.GetComponent<Ball>();

		sphereClass.isPlayer = true;

		rbPlayer = sphere.GetComponent<Rigidbody> ();

		// Must follow init3d or init2d and the draggable lookup, because it moves the chosen
		// camera and calls draggable.set3d or set2d.
		setCameraZoom ();

		camera.enabled = true;
		camera.GetComponent<AudioListener> ().enabled = true;

		platformBoosters = FindObjectsOfType<PlatformBooster>();

		UI_game.setupItems ();

		// Button listeners are added only here. retry and init do not add them again, so each
		// click runs its handler once.
		UI_game.nextLvlBtn.onClick.AddListener(() => nextLevel());

		UI_game.closeBtn.onClick.AddListener(() => exitSmall());


		UI_game.retrySmallBtn.onClick.AddListener(() => retrySmallBtnPressed());
		UI_game.retryBtn.onClick.AddListener(() => retry());
		UI_game.highscoresBtn.onClick.AddListener(() => showHighscores());
		UI_game.highscoresSmallBtn.onClick.AddListener(() => showHighscores());
		UI_game.charactersBtn.onClick.AddListener(() => showCharacters());

		menuBtn = GameObject.Find ("ui_MenuBtn").GetComponent<Button> ();
		menuBtn.onClick.AddListener (() => exit ());
		
		startPosGame = gameArea.transform.position;
		startPosBall = sphere.transform.position;

		// The drag tutorial runs only for players who have not completed it, who are not
		// recording, and who use drag controls.
		if (!GameManager.playerData.tutorialCompleted && !isRecordingAI && !GameManager.playerData.tiltControls) {
			isTutorial = true;
		} else {
			isTutorial = false;
		}

		if (isTutorial) {

			tutorialFinished = false;
			startXfinger = UI_game.tutorialFinger.transform.position.x;
			tutorialReady = false;
			followFinger = true;

			// The finger animation stays frozen until startTutorial runs one second later.
			UI_game.tutorialFinger.GetComponent<Animator>().speed = 0f;

			LeanTween.delayedCall (1f, startTutorial);

		} else {
			UI_game.tutorialFinger.SetActive (false);
			tutorialReady = true;
		}

		UI_game.tutorialFinger2.SetActive (false);
		
		GameManager.OnUpdateStatus += new GameManager.StatusUpdateHandler(AdStatusUpdated);
		DBHandler.OnUpdateStatus += new DBHandler.StatusUpdateHandler (DBStatusUpdated);

		levelStarted = false;

		// First per-run reset. It builds the arcade rows and floor, spawns the AI and places the
		// player.
		init ();

		// Arcade shows the stored record only when it is positive, then requests top scores for
		// the score lines.
		if (levelType == LevelTypes.ARCADE) {
			record = GameManager.playerData.highscore;
			if (record > 0) {
				UI_game.timerRecord.text = record + "";
				UI_game.timerRecord.gameObject.SetActive (true);
			}

			loadTopScores ();
		}
	}

	/// <summary>
	/// Clamps only indexes past the end of the table. A negative index is passed through unchanged.
	/// </summary>
	public Vector3 getColorValuesCharacter(int colorID) {

		if (colorID >= LEVELS.COLOR_EMISSIONS_CHARACTERS.Length) {
			colorID = LEVELS.COLOR_EMISSIONS_CHARACTERS.Length - 1;
		}

		return LEVELS.COLOR_EMISSIONS_CHARACTERS[colorID];
	}

	public Vector3 getColorValues(int areaIndex) {

		if (areaIndex >= LEVELS.COLOR_EMISSIONS_CAMPAIGN.Length) {
			areaIndex = LEVELS.COLOR_EMISSIONS_CAMPAIGN.Length - 1;
		}

		return LEVELS.COLOR_EMISSIONS_CAMPAIGN[areaIndex];
	}

	/// <summary>
	/// Starts the run once the 0.2-second race delay has passed. It is ignored while already
	/// running or while a loading screen or dialog is a child of this object.
	/// </summary>
	public void startGame() {

		if (!raceReady) {
			return;
		}

		if (gameStarted) {
			return;
		}

		if (GetComponent<LoadingScreen> () || GetComponentInChildren<LoadingScreen> () || GetComponentInChildren<DialogBox> ()) {
			return;
		}

		if (levelType == LevelTypes.ARCADE) {

		} else {

			// Moving campaign platforms start their motion only when the race starts.
			if (gameRowMovingParts != null && gameRowMovingParts.Length > 0) {
				foreach (PlatformMoving gameRowMovingPart in gameRowMovingParts) {
					gameRowMovingPart.init (false);
				}
			}
		}

		// Starting a game counts as finishing the tutorial, and the flag is saved once.
		if (!GameManager.playerData.tutorialCompleted) {
			GameManager.playerData.tutorialCompleted = true;
			GameManager.Save ();
		}

		isTutorial = false;
		gameStarted = true;

		if (levelType == LevelTypes.CAMPAIGN && !isRecordingAI) {

			foreach (Transform player in aiPlayers) {
			}
		}
	}

	private void retrySmallBtnPressed() {
		retry ();
	}

	/// <summary>
	/// Restarts the run in place. The trail stops and gameStarted and levelStarted clear before the
	/// player and level are reset by init.
	/// </summary>
	private void retry() {

		if (AudioManager.instance != null) {
			AudioManager.instance.playSound (AudioManager.SoundFiles.TAP, 1f);
		}

		incrementAd ();

		sphereClass.trailParticles.Stop();
		trailTimer = 0f;
		trailDisabled = true;
		gameStarted = false;

		stopLevel ();

		player.GetComponent<Player>().init(0);

		if (animateFinish) {

			try {

			} catch (System.Exception) {

			}
		}

		init ();
	}

	void setSkybox() {

		Skybox cubeSkybox = GetComponent<Skybox>();
	}

	/// <summary>
	/// Per-run reset, called by setup and retry. It restores positions, counters and the tutorial
	/// state, respawns campaign opponents and, with tilt controls, schedules the automatic start.
	/// </summary>
	public void init() {

		UI_game.initGame ();
		menuBtn.gameObject.SetActive (false);

		if (isRecordingAI) {
			playerClass.initRecording (null);
		}

		// A booster sits either directly under its GameRowPlatform or one level deeper. The
		// matching platform's powerList is cleared.
		foreach (PlatformBooster pb in platformBoosters) {
			if (pb.gameObject.transform.parent.gameObject.GetComponent<GameRowPlatform> ()) {
				pb.gameObject.transform.parent.gameObject.GetComponent<GameRowPlatform> ().powerList = new List<int> ();
			} else {
				pb.gameObject.transform.parent.transform.parent.gameObject.GetComponent<GameRowPlatform> ().powerList = new List<int> ();
			}
		}

		gameArea.transform.position = startPosGame;

		// Restarts the 0.2-second delay that startGame waits for.
		raceReady = false;
		raceDelayTimer = 0f;

		hitpointsReady = true;

		isGameOver = false;

		numFloorParts = 0;

		lastRowDifficulty = -1;

		lastRow = string.Empty;

		extraDistanceRows = 0f;

		gameArea.GetComponent<Draggable> ().reset (true);

		if (levelType == LevelTypes.ARCADE) {

			UI_game.initArcade ();

			gameRowNumber = 0;
			score = 0f;
			scoreExtra = 0f;
			scoreCombo = 0f;
			scoreComboCounter = 0f;
			hitpoints = 1;
			player.transform.position = Vector3.zero;
			sphere.transform.position = new Vector3 (0f, 0.065f, 0f);

			finishPosition = -1f;
		} else {

			timePassed = 0f;

			UI_game.initCampaign ();

			foreach (GameRowPlatform pf in allPlatforms) {
				pf.init ();
			}

			if (isRecordingAI) {
				aiPlayers = null;
			} else {
				if (aiPlayers != null) {
					for (int i = 0; i < numOpponents; i++) {
						Destroy(aiPlayers[i].gameObject);
					}
				}

				aiPlayers = new Transform[numOpponents];
				for (int i = 0; i < numOpponents; i++) {

					GameObject player_obj = getPlayer ();
					Player pLayerClass = player_obj.GetComponent<Player> ();
					pLayerClass.isPlayer = false;

					// Opponents read the loaded recordings backwards. With 3 loaded, slot 0 gets
					// index 2 (FAST) in start box 1. With only 2 loaded, slot 0 has no recording
					// and uses model 1, while slots 1 and 2 get indexes 1 and 0.
					int ix = numOpponents - i;

					if (loadedRecordingsAI.Count >= ix) {
						Recording recordingAI = loadedRecordingsAI [ix-1];
						pLayerClass.updatePlayerModel (recordingAI.characterID);
						pLayerClass.initRecording (recordingAI);
					} else {
						pLayerClass.updatePlayerModel (1);
					}
						
					// Opponents fill start boxes 1 to numOpponents. The local player takes box
					// numOpponents+1 below.
					player_obj.transform.position = startBoxes.GetComponent<StartBoxes> ().getStartPosition (i + 1);
					pLayerClass.init (i + 1);

					aiPlayers [i] = player_obj.transform;

					pLayerClass.sphere.transform.position = pLayerClass.transform.position;

					// The player's sphere never collides with opponent spheres. The inner loop
					// links each new opponent to those already created, so every pair of opponents
					// is covered once.
					Physics.IgnoreCollision (playerClass.sphere.GetComponent<Collider> (), pLayerClass.sphere.GetComponent<Collider> ());

					for (int ai = 0; ai < aiPlayers.Length; ai++) {
						if (ai != i && aiPlayers[ai] != null) {
							Physics.IgnoreCollision (pLayerClass.sphere.GetComponent<Collider> (), aiPlayers [ai].GetComponent<Player> ().sphere.GetComponent<Collider> ());
						}
					}
				}
			}

			// Changing levelVersion invalidates the saved best time by resetting the result to -1.
			if (GameManager.currentLevelProgress.levelVersion != levelVersion) {
				//initially incomplete
				GameManager.currentLevelProgress.result = -1f;

				GameManager.currentLevelProgress.levelVersion = levelVersion;
				GameManager.Save();
			}

			hitpoints = 1;

			// Before the race starts, updatePosition shows last place, for example "4TH" with
			// three opponents.
			updatePosition ();

			// Recording mode places the player in the box matching the recorded speed, FAST in 1,
			// MEDIUM in 2 and SLOW in 3.
			if (isRecordingAI) {

				int startBoxIndex = 3;
				if (currentRecordingAI == AISpeeds.FAST) {
					startBoxIndex = 1;
				} else if (currentRecordingAI == AISpeeds.MEDIUM) {
					startBoxIndex = 2;
				}
					
				player.transform.position = startBoxes.GetComponent<StartBoxes> ().getStartPosition (startBoxIndex);
			} else {
				player.transform.position = startBoxes.GetComponent<StartBoxes> ().getStartPosition (numOpponents + 1);
			}

			sphere.transform.position = player.transform.position;
			startPosBall = sphere.transform.position;

			allPlatforms = FindObjectsOfType<GameRowPlatform> ();

		}


		resetScoreTextColor ();

		startPosX = player.transform.position.x;

		// Arcade levels and levels with a generated floor rebuild rows and floor on every run.
		if (levelType == LevelTypes.ARCADE || buildFloor) {
			initLevel ();
		}

		sphereClass.trailParticles.Stop();
		animateFinish = false;

		if (!isTutorial) {
			UI_game.tutorialFinger.SetActive(false);
		}

		// The daily best resets when the current day of the year differs from the stored reset
		// day.
		if (DateTime.Now.DayOfYear != GameManager.playerData.dailyBestResetDay) {
			GameManager.resetDailyBest();
		}

		pendingAirstrikes = new List<int>();

		// With tilt controls, a player who finished the tutorial starts automatically after 1.25
		// seconds, or 3.5 seconds on A2 before the first jump. Otherwise the tilt tutorial opens
		// after one second.
		if(GameManager.playerData.tiltControls) {

			if (GameManager.playerData.tutorialCompleted) {

				float delayTime = 1.25f;

				if (levelID == "A2" && !GameManager.playerData.hasJumped) {
					delayTime = 3.5f;
				}

				LeanTween.delayedCall (delayTime, startGame);
			} 
			else {
				tutorialTimer = 0f;
				tutorialReady = false;
				isTutorial = true;

				LeanTween.delayedCall (1f, startTiltTutorial);
			}

		}
	}

	void startTiltTutorial() {
		UI_game.showTiltTutorial();
	}

	/// <summary>
	/// Hits are ignored during invulnerability and at zero hitpoints. A hit that reaches zero
	/// explodes the player. Any other hit starts a one-second invulnerability blink, which begins
	/// fully transparent.
	/// </summary>
	public void damagePlayer() {

		if (!hitpointsReady) {
			return;
		}
			
		if (hitpoints == 0)
			return;

		hitpoints -= 1;

		if (hitpoints == 0) {
			playerClass.explode();
		} else {

			hitpointsTimer = 0f;
			blinkTimer = 0f;

			hitpointsReady = false;
			sphereClass.setAlpha(0f);
		}
	}

	void switchInvertToggle() {
		
	}

	void showCharacters () {

		if (AudioManager.instance != null) {
			AudioManager.instance.playSound (AudioManager.SoundFiles.TAP, 1f);
		}

		showLoading ("LOADING");

		SceneManager.LoadScene("CharacterSelect");
	}


	/// <summary>
	/// Both level types return to the Menu scene.
	/// </summary>
	public void exit() {

		if (AudioManager.instance != null) {
			AudioManager.instance.playSound (AudioManager.SoundFiles.TAP, 1f);
		}

		showLoading("LOADING");

		if (levelType == LevelTypes.ARCADE) {
			SceneManager.LoadScene ("Menu");
		} else {
			SceneManager.LoadScene ("Menu");
		}
	}

	/// <summary>
	/// Arcade returns to the Menu scene and campaign to LevelSelect.
	/// </summary>
	public void exitSmall() {

		if (AudioManager.instance != null) {
			AudioManager.instance.playSound (AudioManager.SoundFiles.TAP, 1f);
		}

		showLoading ("LOADING");

		if (levelType == LevelTypes.ARCADE) {
			SceneManager.LoadScene ("Menu");
		} else {
			SceneManager.LoadScene ("LevelSelect");
		}
	}

	/// <summary>
	/// A nextLevelIndex of -1 moves to the next area and loads its level 1. For example, from area
	/// 1 this loads Scenes/Levels/AREA_2/L_1.
	/// </summary>
	void nextLevel() {

		if (AudioManager.instance != null) {
			AudioManager.instance.playSound (AudioManager.SoundFiles.TAP, 1f);
		}

		int levelInt = 1;

		if (GameManager.currentLevelData.nextLevelIndex == -1) {

			GameManager.areaID++;
			GameManager.playerData.lastAreaPlayed = GameManager.areaID;

		} else {

			levelInt = GameManager.currentLevelData.nextLevelIndex;
		}

		GameManager.Save ();

		GameObject loadingScreen_obj = Instantiate(Resources.Load("prefabs/UI/LoadingScreen",(typeof(GameObject)))) as GameObject;

		SceneManager.LoadScene("Scenes/Levels/AREA_"+GameManager.areaID+"/L_" + levelInt);
	}

	/// <summary>
	/// Only one highscores screen can be open at a time. Opening it freezes time and pauses the
	/// trails until the screen resumes play.
	/// </summary>
	public void showHighscores() {

		if (highscoresScreen != null) {
			return;
		}

		if (AudioManager.instance != null) {
			AudioManager.instance.playSound (AudioManager.SoundFiles.TAP, 1f);
		}

		UI.SetActive(false);

		GameObject highscoresScreen_obj = Instantiate(Resources.Load("prefabs/UI/HighscoresScreen",(typeof(GameObject)))) as GameObject;
		this.highscoresScreen = highscoresScreen_obj.GetComponent<HighscoresScreen>();
		highscoresScreen.init(UI);

		DBHandler.getHighscores ();

		Time.timeScale = 0;
		pauseGame (true);
	}

	/// <summary>
	/// Handles database replies by status string. Highscore lists fill the open screen, awards
	/// queue coins, and top-score updates rebuild the score lines.
	/// </summary>
	private void DBStatusUpdated (object sender, ProgressEventArgs e) {
		
		string status = e.Status;

		if (status == "HIGHSCORES_SUCCESS") {

			if (highscoresScreen != null) {

				Dictionary<string,string> resultsData = DBHandler.dbResultData;

				List<string> types = new List<string>();
				types.Add ("all");
				types.Add ("month");
				types.Add ("week");
				types.Add ("day");

				List<HighscoresUser> resultsAll = new List<HighscoresUser>();
				List<HighscoresUser> resultsMonth = new List<HighscoresUser>();
				List<HighscoresUser> resultsWeek = new List<HighscoresUser>();
				List<HighscoresUser> resultsDay = new List<HighscoresUser>();

				List<HighscoresUser> lines;

				ArrayList arrayLists = new ArrayList ();

				arrayLists.Add (resultsAll);
				arrayLists.Add (resultsMonth);
				arrayLists.Add (resultsWeek);
				arrayLists.Add (resultsDay);

				//Top results
				for (int i = 0; i < types.Count; i++) {

					lines = arrayLists [i] as List<HighscoresUser>;

					for (int p = 0; p < GAMERULES.NUM_HIGHSCORES; p++) {

						// Keys are the period's first letter plus the rank index. For example,
						// "a0", "a0n", "a0ID" and "a0a" hold the all-time first entry's result,
						// name, id and character. Ranks start at 1.
						if (resultsData.ContainsKey (types [i].Substring (0, 1) + p + "")) {

							HighscoresUser user = new HighscoresUser ();
							user.playerResult = int.Parse (resultsData [types [i].Substring (0, 1) + p + ""]);
							user.playerName = resultsData [types [i].Substring (0, 1) + p + "n"];
							user.playerGUID = resultsData [types [i].Substring (0, 1) + p + "ID"];
							user.playerCharacter = resultsData[types[i].Substring (0, 1) + p + "a"];
							user.playerPosition = p+1;
							lines.Add (user);
						}
					}
				}

				highscoresScreen.initLists (resultsAll, resultsMonth, resultsWeek, resultsDay);
			}

		} else if (status == "HIGHSCORES_FAILED") {

			if (highscoresScreen != null) {
				highscoresScreen.showError ();
			}

		} else if (status == "GET_AWARDS") {

			// A negative coin count from parseAwards is logged as an error and no award is queued.
			int numCoins = GameManager.parseAwards (DBHandler.dbResultData);

			if (numCoins < 0) {
				log.a ("ERROR COINS");
			} else {

				GameManager.initPendingAward (numCoins);
			}

		} else if (status == "TOP_UPDATED") {

			scoresData = new ScoresData();

			Dictionary<string,string> resultsData = DBHandler.dbResultData;

			List<string> types = new List<string>();
			types.Add ("all");
			types.Add ("month");
			types.Add ("week");
			types.Add ("day");

			List<HighscoresUser> lines;

			ArrayList arrayLists = new ArrayList ();

			arrayLists.Add (scoresData.resultsAll);
			arrayLists.Add (scoresData.resultsMonth);
			arrayLists.Add (scoresData.resultsWeek);
			arrayLists.Add (scoresData.resultsDay);

			lowestTopScore = -1;

			//Top results
			for (int i = 0; i < types.Count; i++) {

				// Each period supplies a top entry under its bare letter, such as "a", "an", "aID"
				// and "aa", and a second entry under the letter plus "1", which includes a rank
				// key "…1p".
				if (resultsData.ContainsKey (types [i].Substring (0, 1))) {

					lines = arrayLists [i] as List<HighscoresUser>;

					HighscoresUser user = new HighscoresUser ();
					user.playerResult = int.Parse (resultsData [types [i].Substring (0, 1) + "" ]);
					user.playerName = resultsData [types [i].Substring (0, 1) + "n"];
					user.playerGUID = resultsData [types [i].Substring (0, 1) + "ID"];
					user.playerCharacter = resultsData[types[i].Substring (0, 1) + "a"];
					user.playerPosition = 1;
					lines.Add (user);

					HighscoresUser userOwn = new HighscoresUser ();
					userOwn.playerResult = int.Parse (resultsData [types [i].Substring (0, 1) + "1"]);
					userOwn.playerName = resultsData [types [i].Substring (0, 1) + "1n"];
					userOwn.playerGUID = resultsData [types [i].Substring (0, 1) + "1ID"];
					userOwn.playerCharacter = resultsData[types[i].Substring (0, 1) + "1a"];
					userOwn.playerPosition = int.Parse (resultsData [types [i].Substring (0, 1) + "1p"]);
					lines.Add (userOwn);

					// Keeps the lowest second-entry result across periods, so a new score that
					// beats it triggers a refresh.
					if (lowestTopScore == -1 || userOwn.playerResult < lowestTopScore) {
						lowestTopScore = userOwn.playerResult;
					}
				}
			}

			// The score lines are built later, in Update or startLevel, rather than in this
			// callback.
			createLinesPending = true;
		}

	}

	/// <summary>
	/// Destroys all existing score lines, then builds one line per distinct result. All-time
	/// results come first, then month, week and day. For example, if the week's entry equals an
	/// all-time 500, only the ALL line at 500 is built. A PB line is added only when the personal
	/// best is positive and unmatched.
	/// </summary>
	private void buildScoreLines(bool ignoreBonus = false) {

		ScoreLine[] scoreLines = FindObjectsOfType<ScoreLine> ();

		foreach (ScoreLine scoreLine in scoreLines) {
			Destroy (scoreLine.gameObject);
		}

		ArrayList alreadyBuiltAt = new ArrayList ();

		foreach (HighscoresUser user in scoresData.resultsAll) {

			if (!alreadyBuiltAt.Contains(user.playerResult)) {
				GameObject scoreLine_obj = Instantiate(Resources.Load("prefabs/ScoreLines/ALL",(typeof(GameObject)))) as GameObject;
				ScoreLine scoreLine = scoreLine_obj.GetComponent<ScoreLine> ();
				initScoreLine (scoreLine, user, false, ignoreBonus);
				alreadyBuiltAt.Add (user.playerResult);
			}
		}

		foreach (HighscoresUser user in scoresData.resultsMonth) {

			if (!alreadyBuiltAt.Contains(user.playerResult)) {
				GameObject scoreLine_obj = Instantiate(Resources.Load("prefabs/ScoreLines/MONTH",(typeof(GameObject)))) as GameObject;
				ScoreLine scoreLine = scoreLine_obj.GetComponent<ScoreLine> ();
				initScoreLine (scoreLine, user, false, ignoreBonus);
				alreadyBuiltAt.Add (user.playerResult);
			}
		}

		foreach (HighscoresUser user in scoresData.resultsWeek) {

			if (!alreadyBuiltAt.Contains(user.playerResult)) {
				GameObject scoreLine_obj = Instantiate(Resources.Load("prefabs/ScoreLines/WEEK",(typeof(GameObject)))) as GameObject;
				ScoreLine scoreLine = scoreLine_obj.GetComponent<ScoreLine> ();
				initScoreLine (scoreLine, user, false, ignoreBonus);
				alreadyBuiltAt.Add (user.playerResult);
			}
		}

		foreach (HighscoresUser user in scoresData.resultsDay) {

			if (!alreadyBuiltAt.Contains(user.playerResult)) {
				GameObject scoreLine_obj = Instantiate(Resources.Load("prefabs/ScoreLines/DAY",(typeof(GameObject)))) as GameObject;
				ScoreLine scoreLine = scoreLine_obj.GetComponent<ScoreLine> ();
				initScoreLine (scoreLine, user, false, ignoreBonus);
				alreadyBuiltAt.Add (user.playerResult);
			}
		}

		if (GameManager.playerData.highscore > 0 && !alreadyBuiltAt.Contains(GameManager.playerData.highscore)) {
			HighscoresUser user = new HighscoresUser ();
			user.playerResult = GameManager.playerData.highscore;
			GameObject scoreLine_obj = Instantiate(Resources.Load("prefabs/ScoreLines/PB",(typeof(GameObject)))) as GameObject;
			ScoreLine scoreLine = scoreLine_obj.GetComponent<ScoreLine> ();
			initScoreLine (scoreLine, user, true, ignoreBonus);
		}
	}
		


	/// <summary>
	/// Top scores are requested only when the player allows public results.
	/// </summary>
	private void loadTopScores() {

		if (GameManager.playerData.publicResults) {
			DBHandler.getTopScores ();
		}
	}

	/// <summary>
	/// The line is parented to the Platforms object, so it travels with the level like the rows.
	/// </summary>
	private void initScoreLine(ScoreLine scoreLine, HighscoresUser user, bool isPlayer = false, bool ignoreBonus = false) {
	
		float extraScore = scoreExtra;
		if (isGameOver || ignoreBonus) {
			extraScore = 0;
		}
		scoreLine.init(user, isPlayer);
		scoreLine.transform.parent = platforms.gameObject.transform;
		log.a("BUILD LINE: " + user.playerResult+", "+scoreLine.gameObject.transform.position.z);
	}

	/// <summary>
	/// Rebuilds or restores level content for a run. Arcade regenerates its rows, and campaign
	/// restores its hit parts. The floor list then starts fresh.
	/// </summary>
	private void initLevel() {

		removeBullets ();

		if (levelType == LevelTypes.ARCADE) {

			removeGameRows ();
			buildStartRow ();

		} else if (gameRowParts != null && gameRowParts.Length > 0) {
			foreach (GameRowPart gameRowPart in gameRowParts) {
				gameRowPart.restoreHit ();
			}
		}
			

		if (buildFloor) {
			removeFloorParts ();
		}

		floorParts = new ArrayList ();

		float numFloorParts;

		// Generated floors use 15 parts. Otherwise the count is 1 + |START_Z × baseSpeed /
		// FLOOR_SIZE|. The loop compares an int with a float, so a fractional count rounds up: 3.5
		// builds 4 parts.
		if (buildFloor || levelType == LevelTypes.ARCADE) {
			numFloorParts = 15f;
		} else {
			numFloorParts = 1f + Mathf.Abs ((GAMERULES.ROW_CAMPAIGN_START_Z*GameManager.currentLevelData.baseSpeed) / GAMERULES.ROW_FLOOR_SIZE);
		}
			for (int i = 0; i < numFloorParts; i++) {
				buildFloorPart();
			}
	}

	/// <summary>
	/// Runs once per run on the first tick after the start. It builds any pending score lines and
	/// resets every line to x 0 at its default height.
	/// </summary>
	private void startLevel() {

		levelStarted = true;

		if (createLinesPending) {
			createLinesPending = false;
			buildScoreLines (true);
		}

		ScoreLine[] scoreLines = FindObjectsOfType<ScoreLine>();

		foreach (ScoreLine scoreLine in scoreLines) {
			scoreLine.transform.position = new Vector3(0f, scoreLine.defaultY, scoreLine.transform.position.z);
		}
	}

	private void stopLevel() {

		levelStarted = false;
	}

	/// <summary>
	/// Any status from GameManager removes the loading screen.
	/// </summary>
	void AdStatusUpdated (object sender, ProgressEventArgs e) {

		string status = e.Status;

		hideLoading ();
	}

	public void incrementAd () {
	}

	void showLoading(string type = "ADVERT") {

		GameObject loadingScreen_obj = Instantiate(Resources.Load("prefabs/UI/LoadingScreen",(typeof(GameObject)))) as GameObject;
		LoadingScreen loadingScreen = loadingScreen_obj.GetComponent<LoadingScreen>();
		loadingScreen.init (type);

	}

	/// <summary>
	/// Called every frame from Update while an award is pending and the game is not running. It
	/// opens the award box only when no loading screen is a child of this object.
	/// </summary>
	void showAwards(int numCoins) {

		if (!GetComponentInChildren<LoadingScreen> ()) {

				UI.SetActive (false);

				GameManager.endPendingAward ();

				GameObject box_obj = Instantiate (Resources.Load ("prefabs/UI/AwardBox", (typeof(GameObject)))) as GameObject;
				DialogBox awardBox = box_obj.GetComponent<DialogBox> ();
				awardBox.initAward (numCoins, true, UI);

				pauseGame (true);
		}
	}	

	void hideLoading() {

		if (FindObjectOfType<LoadingScreen>() != null) {
			Destroy (FindObjectOfType<LoadingScreen>().gameObject);
		}
	}

	void Update() {

		// The tilt tutorial becomes ready 2.5 seconds after it starts.
		if (isTutorial && GameManager.playerData.tiltControls && !tutorialReady) {

			tutorialTimer += Time.deltaTime;

			if (tutorialTimer >= 2.5f) {
				tutorialReady = true;
			}

		}

		if (!raceReady) {

			raceDelayTimer += Time.deltaTime;

			if (raceDelayTimer > 0.2f) {
				raceReady = true;
			}
		}

		if (followFinger && UI_game.tutorialFinger != null) {

			Vector3 worldVector = new Vector3 (UI_game.tutorialFinger.transform.position.x - startXfinger, 0, 0);
			float viewPortLocation = camera.ScreenToViewportPoint (worldVector).x;
			viewPortLocation *= 7.33f;
		}

		if (createLinesPending && !isGameOver) {
			createLinesPending = false;
			buildScoreLines (true);
		}

		// The trail stays disabled for the first 0.1 seconds of each run.
		if (trailDisabled && gameStarted) {

			if (trailTimer < 0.1f) {
				trailTimer += Time.deltaTime;
			} else {
				trailDisabled = false;
			}
		}

		// Race time counts only while the game runs, no highscores screen is open, and no tutorial
		// is active. The first counted frame hides the record and stars and starts the level.
		if (levelType == LevelTypes.CAMPAIGN && gameStarted && highscoresScreen == null && !isTutorial) {

			timePassed += Time.deltaTime;

			if (!levelStarted) {
				UI_game.timerRecord.gameObject.SetActive(false);
				UI_game.stars.gameObject.SetActive (false);
				startLevel ();

			}
		}

		if (!hitpointsReady && !isGameOver) {

			hitpointsTimer += Time.deltaTime;

			blinkTimer += Time.deltaTime;

			// Toggles alpha between 1 and 0.7 every 0.07 seconds. Because damagePlayer sets alpha
			// to 0 first, the first toggle goes to 1.
			if (blinkTimer > 0.07f) {

				Color color = sphere.GetComponent<Renderer>().material.color;
				float newValue = 1f;
				if (color.a == 1f) {
					newValue = 0.7f;
				}

				sphereClass.setAlpha(newValue);

				blinkTimer = 0f;
			}

			// After one second the player can be hit again and the sphere becomes fully opaque.
			if (hitpointsTimer > 1f) {

				hitpointsReady = true;
				sphereClass.setAlpha(1f);
			}

		}

		//Show award after game over
		if (GameManager.awardPending && !gameStarted) {
			showAwards (GameManager.awardCoins);
		}
	}

	private void FixedUpdate() {

			// Arcade scoring runs on the physics step so it follows the sphere's z position.
			if (gameStarted && highscoresScreen == null) {

				if (levelType == LevelTypes.ARCADE) {

					// Example: a sphere z of -30 gives distance 10, and a character bonus of 1.2
					// makes 12. With scoreExtra at 0, the score is 12.
					float distance = Mathf.Abs (sphere.transform.position.z) / 3f;

					float distanceScore = Mathf.Round (distance * sphereClass.character.getBonus());

					score = distanceScore + scoreExtra;

					// The multiplier is 0.1 per bonus, plus 1 when a combo power is active, all
					// times comboMultiplier. Five bonuses with comboMultiplier 2 give (0.5 + 1) ×
					// 2 = 3. With comboMultiplier 1 they give 0.5.
					float bonusMultiplier = scoreComboCounter * 0.1f;
					if (playerClass.comboMultiplier > 1f) {
						bonusMultiplier++;
					}
					bonusMultiplier *= playerClass.comboMultiplier;

					float bonus = score - lastScore;

					// Only this step's gain is multiplied. With a gain of 2 and a multiplier of
					// 0.5, scoreCombo grows by 1.
					scoreCombo += bonus * bonusMultiplier;
					UI_game.timer.text = Mathf.Round(score + scoreCombo) + "";

					if (!levelStarted) {
						UI_game.timerRecord.gameObject.SetActive(false);
						startLevel ();
					}

					if (playerClass.comboMultiplier > 1f) {
						// With a combo power active, the label shows the full multiplier.
						// Otherwise it shows 1 plus the bonus part, for example "x1.5".
						UI_game.comboText.text = "x"+bonusMultiplier;
					} else {
						UI_game.comboText.text = "x"+(1f + bonusMultiplier);
					}

					lastScore = score;

				}
			}
	}

	/// <summary>
	/// In arcade, each call raises scoreComboCounter by one, adding 0.1 to the combo multiplier. In
	/// campaign, updatePosition calls it whenever the player gains a place.
	/// </summary>
	public void increaseBonus(float multiplier = 1f, bool finish = false) {

		if (levelType == LevelTypes.ARCADE) {
			scoreComboCounter++;

			ScoreLine[] scoreLines = FindObjectsOfType<ScoreLine> ();
			foreach (ScoreLine scoreLine in scoreLines) {
				Transform t = scoreLine.gameObject.transform;
			}

		}

		if (levelType == LevelTypes.CAMPAIGN && !finish) {
			return;
		}

		if (!finish) {
		
			float scoreReward = 1.5f;
			if (levelType == LevelTypes.CAMPAIGN) {
				scoreReward = 1f;
			}
		}
	}

	/// <summary>
	/// Keeps the original RGB of the timer text and sets its alpha to 0.25.
	/// </summary>
	private void resetScoreTextColor() {

		UI_game.timer.GetComponent<Text> ().color = new Color (scoreTextColor.r, scoreTextColor.g, scoreTextColor.b, 0.25f);
	}

	public void doDamagePlayer() {
	
		if (isGameOver) {
			return;
		}

		sphereClass.doDamagePlayer ();
	}

	/// <summary>
	/// Runs once per run, because isGameOver blocks repeat calls until init. It ends the powers,
	/// then settles the arcade score or the campaign result.
	/// </summary>
	public void gameOver(bool finish = false) {

		if (!isGameOver) {

			stopLevel ();

			isGameOver = true;
			gameStarted = false;
			menuBtn.gameObject.SetActive(true);

			playerClass.endPowerCombo();
			playerClass.endPowerTime();
			playerClass.endPowerShield();

			UI_game.initGameOver(finish);

			if (levelType == LevelTypes.ARCADE) {

				UI_game.gameOverArea.GetComponent<Text> ().text = "GAME OVER";

				rbPlayer.velocity = Vector3.zero;
				rbPlayer.angularVelocity = Vector3.zero;

				UI_game.highscoresSmallBtn.gameObject.SetActive(true);


				// The combo points join the score only here. The stored highscore is the rounded
				// total.
				score += scoreCombo;

				score = Mathf.Round (score);

				if (score > record) {
					record = score;

					GameManager.playerData.highscore = score;
					GameManager.Save ();
				}

				UI_game.timerRecord.text = record + "";
				UI_game.timerRecord.gameObject.SetActive (true);

				// A score above the day's best is sent to the database.
				if (score > GameManager.playerData.dailyBest) {

					DBHandler.insertResult (score);

				}

				// A score above the lowest top entry requests fresh top scores. This is skipped
				// when no top data has arrived (-1).
				if (score > lowestTopScore && lowestTopScore != -1) {

					loadTopScores ();
				}

				//Game analytics: Record finished at score
				GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, score+"("+Mathf.Round(this.sphere.transform.position.x*10)/10+")");

				UI_game.gameOverArea.SetActive (true);

			} else {

				// The time is rounded to milliseconds, so 12.34567 becomes 12.346.
				timePassed = Mathf.Round(timePassed * 1000f)/1000f;

				bool hasNewPosition = false;

				if (!finish) {

					GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, levelID+"("+Mathf.Round(this.sphere.transform.position.x*10)/10+" "+Mathf.Abs(Mathf.Round(this.sphere.transform.position.z))+")");

					UI_game.timer.text = "";

				} else {

					if (isRecordingAI) {

						playerClass.endRecording ();

					} else {

						// result is a best time where lower is better; -1 means none yet.
						if (GameManager.currentLevelProgress.result < 0 || timePassed < GameManager.currentLevelProgress.result) {
							GameManager.currentLevelProgress.result = timePassed;
						}

						// bestPosition runs from 4 (never placed) to 1, so stars are 4 -
						// bestPosition. Best position 4 shows 0 stars and 1 shows 3.
						UI_game.stars.GetComponent<LevelStars>().init(4 - GameManager.currentLevelProgress.bestPosition);

						int numStarAwards = 0;
						float rewardCoins = 2f;
						float totalReward = 0f;

						// Coins and stars are paid once per improvement. A first-ever win from
						// bestPosition 4 passes all three steps: 4 + 2 + 4 = 10 coins and 3 stars.
						// A later win after a previous second place pays only the final 4.
						if (playerPosition <= 3) {

							GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "RACE", levelID, playerPosition);


							if (GameManager.currentLevelProgress.bestPosition == 4) {
								totalReward += rewardCoins * 2;
								hasNewPosition = true;
								GameManager.currentLevelProgress.bestPosition = 3;

								numStarAwards +=1;
							}

							if (playerPosition <= 2 && GameManager.currentLevelProgress.bestPosition >= 3) {
								totalReward += rewardCoins;
								GameManager.currentLevelProgress.bestPosition = 2;

								numStarAwards +=1;
							}

							if (playerPosition == 1 && GameManager.currentLevelProgress.bestPosition >= 2) {
								totalReward += rewardCoins * 2;
								GameManager.currentLevelProgress.bestPosition = 1;

								numStarAwards +=1;
							}

							totalReward = Mathf.Round (totalReward);

							GameManager.currentLevelProgress.completed = true;

							GameManager.currentLevelProgress.numStars = 4 - GameManager.currentLevelProgress.bestPosition;

							GameManager.playerData.numCoins += Convert.ToInt32 (totalReward);

							UI_game.stars.gameObject.SetActive (true);

							if (totalReward > 0) {
								UI_game.coinReward.GetComponentInChildren<Text> ().text = "+" + totalReward;
								UI_game.coinReward.SetActive (true);
							}

							UI_game.stars.GetComponent<LevelStars> ().animate (numStarAwards);

						} else {

							if (GameManager.currentLevelProgress.bestPosition < 4) {

								UI_game.hintText.gameObject.SetActive (true);
							} else {
								UI_game.hintText.gameObject.SetActive (false);
							}

							GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, "RACE", levelID);

						}
						
					}

					if (AudioManager.instance) {
						AudioManager.instance.playSound (AudioManager.SoundFiles.FINISHED);
					}

					GameManager.SaveCurrentLevel();

					// The next-level button appears after a top-three best, except on A10.
					if (levelID != "A10" && GameManager.currentLevelProgress.bestPosition < 4) {
						UI_game.nextLvlBtn.gameObject.SetActive (true);
					} else {
						UI_game.nextLvlBtn.gameObject.SetActive (false);
					}


				}

				if (finish) {
					UI_game.finishArea.SetActive (true);
				} else {
					UI_game.gameOverArea.SetActive (true);

					rbPlayer.velocity = Vector3.zero;
					rbPlayer.angularVelocity = Vector3.zero;
				}
			}
				


			if (!isTutorial) {
				UI_game.tutorialFinger.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Coroutine that moves the renderer's alpha from its current value toward aValue over aTime
	/// seconds, one step per frame.
	/// </summary>
	IEnumerator FadeTo(GameObject target, float aValue, float aTime) {
		
		float alpha = target.GetComponent<Renderer>().material.color.a;
		
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
		{
			Color newColor = target.GetComponent<Renderer>().material.color;
			newColor.a = Mathf.Lerp(alpha, aValue, t);
			target.GetComponent<Renderer>().material.color = newColor;
			
			yield return null;
		}
	}

	/// <summary>
	/// Tweens the target's scale back to 1 in 0.2 seconds with cubic easing.
	/// </summary>
	void resetZoom(GameObject target) {
		
		iTween.ScaleTo(target, iTween.Hash("scale",new Vector3(1f, 1f, 1f), "time",0.2f, "easeType",iTween.EaseType.easeInCubic));
		
	}

	/// <summary>
	/// Adds one floor part. The default z is -(FLOOR_SIZE × numFloorParts - FLOOR_SIZE), and an
	/// explicit startPos is negated. A startPos of exactly -1 is taken as the default. With
	/// destroyFirst, the oldest part in floorParts is destroyed first.
	/// </summary>
	public void buildFloorPart(bool destroyFirst = false, float startPos = -1f) {

		if (isGameOver) {
			return;
		}

		if (destroyFirst) {

			GameObject deadFloorPart_obj = floorParts [0] as GameObject;
			floorParts.RemoveAt (0);

			Destroy (deadFloorPart_obj);

		}

		GameObject floorPart_obj = Instantiate(Resources.Load("Prefabs/FloorParts/FloorPart",(typeof(GameObject)))) as GameObject;
		floorPart_obj.GetComponent<FloorPart>().init();

		floorPart_obj.transform.position = Vector3.zero;

		float startPosition;

		// Example: with a floor size of 10 and two parts already built, the new part lands at z
		// -10.
		if (startPos == -1f) {
			startPosition = GAMERULES.ROW_FLOOR_SIZE*numFloorParts-GAMERULES.ROW_FLOOR_SIZE;
				
		} else {

			startPosition = startPos;

		}

		startPosition = -startPosition;

		floorPart_obj.transform.position = new Vector3(floorPart_obj.transform.position.x, floorPart_obj.transform.position.y, startPosition);

		int instructionPartIndex = 1;
		if (floorPart_obj.GetComponent<FloorPart>()) {

			GameObject tutText = floorPart_obj.GetComponent<FloorPart> ().tutorialText;
		
			// Only the part built when numFloorParts is 1 carries instruction text. That is the
			// second part after a reset, or the first part after setup's campaign floor when the
			// count was not reset.
			if (numFloorParts == instructionPartIndex) {

				string instructionText = string.Empty;

				// Text shows for arcade players below a highscore of 50, for anyone who has not
				// completed the tutorial, and on campaign levels A1 and A2.
				if(levelType == LevelTypes.ARCADE && GameManager.playerData.highscore < 50 || (GameManager.playerData.tutorialCompleted == false || (levelID == "A1" || levelID == "A2") && levelType == LevelTypes.CAMPAIGN)) {

					if (levelType == LevelTypes.CAMPAIGN) {

						if (levelID == "A1") {

							if (GameManager.playerData.tiltControls) {
								instructionText = "<color=#35F5FF>TILT</color><color=#ffffff> TO TURN</color>";
								instructionText += "\n\n<color=#ffffff>GET READY!</color>";
							}  else {
								instructionText = "<color=#ffffff>DRAG TO</color><color=#35F5FF> MOVE</color>";
							}

						} else if (levelID == "A2") {
							
							tutText.GetComponent<Text>().color = new Color(1, 1, 0, 1);

							if (GameManager.playerData.tiltControls) {
								instructionText = "<color=#ffff00>TAP</color><color=#ffffff> TO JUMP</color>";
							} else {
								instructionText = "<color=#ffffff>RELEASE TO\n</color><color=#ffff00>JUMP</color>";
							}

							floorPart_obj.GetComponent<FloorPart> ().tutorialArrow.SetActive (true);
							floorPart_obj.GetComponent<FloorPart>().GetComponent<HelpArrow> ().startAnimation ();
						}

					} else {

						if (GameManager.playerData.tiltControls) {
							instructionText = "<color=#35F5FF>TILT</color><color=#ffffff> TO TURN</color>";
						}  else {
							instructionText = "<color=#ffffff>DRAG TO</color><color=#35F5FF> MOVE</color>";
						}

						if (GameManager.playerData.tiltControls) {
							instructionText += "\n\n<color=#ffff00>TAP</color><color=#ffffff> TO JUMP</color>";
						} else {
							instructionText += "\n\n<color=#ffffff>RELEASE TO </color><color=#ffff00>JUMP</color>";
						}

						// With tilt controls, the arcade text is replaced by GET READY and the
						// move and jump hints are dropped.
						if (GameManager.playerData.tiltControls) {
							instructionText = "<color=#ffffff>GET READY!</color>";
						}


					}

				} else if(levelType == LevelTypes.ARCADE && GameManager.playerData.tiltControls) {
					instructionText = "<color=#ffffff>GET READY!</color>";
				}

				if (levelType == LevelTypes.CAMPAIGN) {
					
					tutText.transform.localScale = new Vector3 (0.82f, 0.82f, 0.82f);

					tutText.transform.position = new Vector3 (tutText.transform.position.x + 2f, tutText.transform.position.y, tutText.transform.position.z + 1f);
				}

				// Outside A2, tilt controls override all earlier text: blank before the tutorial
				// is completed and GET READY afterwards.
				if (GameManager.playerData.tiltControls && levelID != "A2") {
				
					if (GameManager.playerData.tutorialCompleted == false) {
						instructionText = "";
					} else {
						instructionText = "<color=#ffffff>GET READY!</color>";
					}
				}
					

				tutText.GetComponent<Text>().text = instructionText;
				tutText.SetActive(true);

			} else {
				tutText.SetActive(false);
			}
		}

		// The counter and list change only after the part is placed, so the next default position
		// steps one floor size further.
		numFloorParts++;

		floorParts.Add(floorPart_obj);

		lastFloorPartPosition = floorPart_obj.transform.position;
	}

	public void init2d() {

		camera = GameObject.Find("Camera2d").GetComponent<Camera>();
	}

	public void init3d() {

		camera = GameObject.Find("Camera3d").GetComponent<Camera>();
	}

	/// <summary>
	/// Multiplies the camera z on every call, so repeated calls compound. setup calls it once.
	/// </summary>
	void setCameraZoom() {

		if (cameraZoom == CameraZoom.DEFAULT) {

		} else if (cameraZoom == CameraZoom.MEDIUM) {
			camera.transform.position = new Vector3 (camera.transform.position.x, camera.transform.position.y, camera.transform.position.z*1.2f);
		} else if (cameraZoom == CameraZoom.LARGE) {
			camera.transform.position = new Vector3 (camera.transform.position.x, camera.transform.position.y, camera.transform.position.z*1.4f);
		} else if (cameraZoom == CameraZoom.XL) {
			camera.transform.position = new Vector3 (camera.transform.position.x, camera.transform.position.y, camera.transform.position.z*1.6f);
		}

		if (levelAngle == LevelAngles.is3d) {
			draggable.set3d ();
		} else if (levelAngle == LevelAngles.is2d) {
			draggable.set2d ();
		}
	}

	/// <summary>
	/// Starts the finger animation that setup froze. It does nothing if the finger has been
	/// destroyed.
	/// </summary>
	void startTutorial() {

		if (UI_game.tutorialFinger == null) {
			return;
		}

		followFinger = true;
		UI_game.tutorialFinger.GetComponent<Animator>().speed = 1;
	}

	/// <summary>
	/// Fades out the finger, marks the tutorial ready and saves the tutorial as completed.
	/// </summary>
	public void endTutorial() {

		UI_game.tutorialFinger.GetComponent<Animator>().speed = 0;
		LeanTween.alphaCanvas(this.UI_game.tutorialFinger.GetComponent<CanvasGroup> (), 0f, 0.35f);

		followFinger = false;
		tutorialReady = true;

		GameManager.playerData.tutorialCompleted = true;
		GameManager.Save();
	}

	/// <summary>
	/// Pausing stops every running ball trail. Resuming restarts paused trails only while a run is
	/// active and not over.
	/// </summary>
	public void pauseGame(bool state) {

		gamePaused = state;

		if (state == false) {
			
			if (!isGameOver && gameStarted) {

				Ball[] ballsRunning = FindObjectsOfType<Ball>();
				foreach (Ball ball in ballsRunning) {
					if (ball.trailParticles.isPaused) {
						ball.trailParticles.Play();
					}
				}

				if (sphereClass.trailParticles.isPaused) {
					sphereClass.trailParticles.Play ();
				}
			}

		} else {

			Ball[] ballsRunning = FindObjectsOfType<Ball>();
			foreach (Ball ball in ballsRunning) {
				if (ball.trailParticles.isPlaying) {
					ball.trailParticles.Pause ();
				}
			}

			if (sphereClass.trailParticles.isPlaying) {
				sphereClass.trailParticles.Pause ();
			}
		}



	}

	public void finishTutorial() {
		tutorialFinished = true;
	}


	/// <summary>
	/// Starts a fresh row list and builds the first batch of 20 arcade rows.
	/// </summary>
	void buildStartRow() {

		gameRows = new ArrayList ();
		buildGameRows (20);

	}

	/// <summary>
	/// Each row sits at z = -(n × distance + extraDistanceRows + distance / 2). For example, with a
	/// distance of 4 and row 3, the z is -14. Row rowCount/2 (the 11th of 20) is flagged, and
	/// removing it builds the next batch.
	/// </summary>
	public void buildGameRows(int rowCount) {

		for (int i = 0; i < rowCount; i++) {

			GameObject gameRow_obj = Instantiate(Resources.Load("Prefabs/Platforms/ARCADE/BLANK",(typeof(GameObject)))) as GameObject;
			gameRow_obj.transform.parent = platforms.gameObject.transform;

			float posZ = gameRowNumber * gameRowDistance;
			posZ += extraDistanceRows;
			posZ += gameRowDistance/2f;
			posZ = -posZ;

			gameRow_obj.transform.position = new Vector3 (0f, -0.25f, posZ);
			GameRow gameRowClass = gameRow_obj.GetComponent<GameRow> ();
			gameRowClass.init (gameRowNumber, true);

			if (i == rowCount/2) {
				gameRowClass.isFlag = true;
			}

			gameRows.Add (gameRowClass);

			// Coins and powers only spawn past row 7, keeping the opening rows clear.
			// Chances are out of 10000.
			if (gameRowNumber > 7) {

				//Chance to spawn Coins

				int coinRoll = UnityEngine.Random.Range (0, 10000);

				if (coinRoll < GAMERULES.COIN_CHANCE_3) {
					gameRowClass.buildCoinRow (3);
				}


				//Chance to spawn Power

				int powerRoll = UnityEngine.Random.Range (0, 10000);
				if (powerRoll < GAMERULES.POWER_CHANCE) {

					// ITEM picks COMBO, AIRSTRIKE or SHIELD with equal odds. SHIELD keeps tier 1.
					// Among the other power types, only JUMP rolls a tier.
					GAMERULES.POWER_TYPES powerType = GAMERULES.getPowerType ();
					int tier = 1;

					if (powerType == GAMERULES.POWER_TYPES.ITEM) {
						GAMERULES.ITEM_TYPES itemType = GAMERULES.ITEM_TYPES.COMBO;

						int itemRoll = UnityEngine.Random.Range (0, 3);

						if (itemRoll == 0) {
							itemType = GAMERULES.ITEM_TYPES.COMBO;
							tier = RandomUtil.getTierNumber (GAMERULES.POWER_TIERS_COMBO);
						} else if (itemRoll == 1) {
							itemType = GAMERULES.ITEM_TYPES.AIRSTRIKE;
							tier = RandomUtil.getTierNumber (GAMERULES.POWER_TIERS_AIRSTRIKE);
						} else if (itemRoll == 2) {
							itemType = GAMERULES.ITEM_TYPES.SHIELD;
						}

						gameRowClass.buildItem (itemType, tier);
					} else {
					
						if (powerType == GAMERULES.POWER_TYPES.JUMP) {
							tier = RandomUtil.getTierNumber (GAMERULES.POWER_TIERS_JUMP);
						} 

						gameRowClass.buildPower (powerType, tier);
					}

				}



			}

			gameRowClass.setup();
			gameRowClass.setRowActive(false, true, false);

			ChangeEmission[] chEmission = gameRowClass.transform.GetComponentsInChildren<ChangeEmission> ();

			foreach (ChangeEmission ch in chEmission) {

				bool isMoving = false;

				if (ch.gameObject.transform.GetComponentInChildren<PlatformMoving>()) {
					isMoving = true;
				}

				Renderer rend = ch.gameObject.GetComponent<Renderer>();

				foreach (Material mat in rend.materials)
				{
					Color color = new Color ();

					// Emission follows the selected character, one-based. Moving platforms use
					// COLOR_MOVING instead, or COLOR_MOVING_2 for character 4 in arcade.
					Vector3 cV = getColorValuesCharacter(GameManager.playerData.playerCharacter-1);

					if (isMoving) {

						//Override color changes for moving platforms
						if (GameManager.playerData.playerCharacter == 4 && levelType == LevelTypes.ARCADE) {
							cV = new Vector3 (LEVELS.COLOR_MOVING_2.r, LEVELS.COLOR_MOVING_2.g, LEVELS.COLOR_MOVING_2.b);
						} else {
							cV = new Vector3 (LEVELS.COLOR_MOVING.r, LEVELS.COLOR_MOVING.g, LEVELS.COLOR_MOVING.b);

						}
					}

					color.r = cV.x;
					color.g = cV.y;
					color.b = cV.z;
					color.a = 1f;

					mat.SetColor("_EmissionColor", color);
				}
			}


			gameRowNumber++;
		}

	}


	/// <summary>
	/// Each bullet is flagged as destroyed before Destroy, so code checking the flag can tell
	/// within the same frame.
	/// </summary>
	void removeBullets() {
		
		Bullet[] bullets = FindObjectsOfType<Bullet> ();
		foreach (Bullet bullet in bullets) {
			bullet.destroyed = true;
			Destroy (bullet.gameObject);
		}
	}

	void removeGameRows() {
		
		GameRow[] gameRows = FindObjectsOfType<GameRow> ();
		foreach (GameRow gameRow in gameRows) {
			removeGameRow (gameRow, true);
		}

	}

	/// <summary>
	/// Destroys every FloorPart in the scene and resets the counter that drives default floor
	/// positions.
	/// </summary>
	void removeFloorParts() {
		FloorPart[] floorParts = FindObjectsOfType<FloorPart> ();
		foreach (FloorPart floorPart in floorParts) {
			Destroy (floorPart.gameObject);
		}
		numFloorParts = 0;

	}
		
	/// <summary>
	/// Does nothing in campaign. In arcade, removing the flagged row builds the next 20 rows,
	/// unless removeAll is set during a full reset.
	/// </summary>
	public void removeGameRow(GameRow row, bool removeAll = false) {

		if (levelType == LevelTypes.CAMPAIGN) {
			return;
		}

		float time = 0;
		gameRows.Remove(row);
		Destroy (row.gameObject, time);

		if (!removeAll && row.isFlag) {
			buildGameRows (20);
		}
	}

	/// <summary>
	/// The track runs toward negative z, so an opponent with a smaller z is ahead. Example: the
	/// player at -50 with opponents at -60, -40 and -55 is in 3rd. A better place than the last
	/// check calls increaseBonus.
	/// </summary>
	public void updatePosition() {

		if (aiPlayers == null) {
			return;
		}

		if (isGameOver) {
			return;
		}

			int pos = 1;
			for (int i = 0; i < aiPlayers.Length; i++) {

				if (aiPlayers [i].position.z < playerTransform.position.z) {
					pos++;
				}
			}

			if (!gameStarted) {
				pos = aiPlayers.Length + 1;
			}

			if (pos < lastPosition) {
				increaseBonus (1f);
			}
			playerPosition = pos;
			lastPosition = playerPosition;

			refreshPosition (playerPosition);
	}

	/// <summary>
	/// Stores the place and shows it with an upper-case suffix: 1ST, 2ND, 3RD, and TH for
	/// everything else, such as 4TH.
	/// </summary>
	public void refreshPosition(int pos) {
		
		string posText = string.Empty;

		if (pos == 1) {
			posText = "st";
		} else if (pos == 2) {
			posText = "nd";
		} else if (pos == 3) {
			posText = "rd";
		} else {
			posText = "th";
		}
		playerPosition = pos;
		UI_game.timer.text = playerPosition+""+posText.ToUpper();
	}

	/// <summary>
	/// Returns the booster nearest to the given point. It reads index 0 first, so the array must
	/// not be empty.
	/// </summary>
	public PlatformBooster getBooster(Vector3 characterPosition) {

		float dist = 99999;
		PlatformBooster returnPb = platformBoosters [0];

		foreach (PlatformBooster pb in platformBoosters) {

			float d = Vector3.Distance (characterPosition, pb.gameObject.transform.position);

			if (d < dist) {
				
				dist = d;
				returnPb = pb;
			}
		}

		return returnPb;

	}

	/// <summary>
	/// Airstrikes queue rather than overlap. Power 1 fires one wave and power 2 fires two. Any
	/// other power keeps the previous wave count.
	/// </summary>
	public void activateAirstrike(int itemPower) {

		if (airstrikeActive) {

			pendingAirstrikes.Add (itemPower);

			return;
		}

		airstrikeActive = true;

		if (itemPower == 1) {
			numAirstrikes = 1;
		} else if (itemPower == 2) {
			numAirstrikes = 2;
		}

		airstrikeTarget = 6f;
		airstrikeWaveCount = 0;
		nextAirstrikeWave ();
	}

	void nextAirstrikeWave() {

		if (isGameOver) {
			return;
		}

		airstrikeWaveCount++;
		airstrikeCount = 0;
		nextAirstrikeBullet ();
	}

	void nextAirstrikeBullet() {

		if (isGameOver) {
			return;
		}

		//Sound effect
		AudioManager.instance.playSound ( AudioManager.SoundFiles.FIRE2);

		// Six bullets spread evenly across 8.6 units centred on 0: x -4.3, -2.58, -0.86, 0.86,
		// 2.58, 4.3. They spawn 5.5 units from the sphere along z.
		float bulletSpacing = (1f/(airstrikeTarget-1f))*8.6f;

		float posX = bulletSpacing*airstrikeCount;

		posX -= 4.3f;

		Vector3 position = new Vector3(posX,0f,sphere.gameObject.transform.position.z+5.5f);
		spawnBullet (position);

		airstrikeCount++;

		// After the sixth bullet, the next wave follows 0.15 seconds later. After the last wave,
		// the oldest queued airstrike starts.
		if (airstrikeCount == airstrikeTarget) {

			if (airstrikeWaveCount < numAirstrikes) {
				LeanTween.delayedCall (0.15f, nextAirstrikeWave);
			} else {
				airstrikeActive = false;


				if (pendingAirstrikes.Count > 0) {
					activateAirstrike (pendingAirstrikes [0]);
					pendingAirstrikes.RemoveAt (0);
				}
			}

		} else {
			LeanTween.delayedCall (0.15f, nextAirstrikeBullet);
		}
	}

	/// <summary>
	/// Loads up to numOpponents recordings from Resources at Recordings/&lt;levelID&gt;/SLOW,
	/// MEDIUM and FAST. A missing file is logged and skipped.
	/// </summary>
	public void setupRecordings() {

		loadedRecordingsAI = new List<Recording> ();

		for (int i = 1; i <= numOpponents; i++) {

			string fileName = aiFileNames [i - 1];
			string recordingPath = "Recordings/"+GameManager.currentLevelData.levelID + "/" + fileName;

			RecordingScriptable recordingAsset = Resources.Load (recordingPath) as RecordingScriptable;

			if (recordingAsset != null) {

				Recording recordingData = recordingAsset.recording;

				Recording record = new Recording ();
				record.init (recordingData);
				record.prepareForPlayback ();
				loadedRecordingsAI.Add (record);

				recordingData = null;

			} else {

				Debug.Log ("ERROR LOADING RECORDING: " + recordingPath);
			}


		}
	}

	/// <summary>
	/// Writes the player's recording as temp_ai_recording.asset under
	/// GameManager.recordingFilePath. It does nothing unless recording is on.
	/// </summary>
	public void saveRecordingAI () {

		if (!isRecordingAI) {
			return;
		}

		RecordingScriptable asset = ScriptableObject.CreateInstance<RecordingScriptable> ();
		asset.recording = playerClass.recording;
		UnityEditor.AssetDatabase.CreateAsset (asset, GameManager.recordingFilePath + "/temp_ai_recording.asset");
	}
		
}
