/*
 * Drives the level-select screen. Awake sets the game state, initialises GameManager and wires the
 * area and menu buttons, then Start builds the grid through refreshArea. refreshArea reads the
 * current area's LevelData and the saved LevelProgress and configures ten LevelButton objects
 * found by name. Update maintains mouseEnabled, which LevelButton checks before loading a level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectManager : MonoBehaviour
{
    public int currentAreaID = 1;

    public string currentLevelID;
    public LevelButton currentLevelButton;
    public Button nextButton;
    public Button prevButton;
    public Button menuButton;
    public GameObject headerText;
    public GameObject currentPlanet;

    public bool mouseEnabled = true;

    private Vector3 cameraStartPos;

    void Awake()
    {
        GameManager.GAME_STATE = GameManager.GameStates.LEVEL_SELECT;
        // GameManager.init has to run before playerData is read on the next line.
        GameManager.init();

        currentAreaID = GameManager.playerData.lastAreaPlayed;

        nextButton.onClick.AddListener(() => { nextArea();});
        prevButton.onClick.AddListener(() => { prevArea(); });
        menuButton.onClick.AddListener(() => { showMenu(); });

        cameraStartPos = Camera.main.transform.position;

        // Requires AudioManager.instance to be set when this scene wakes.
        AudioManager.instance.playTrack(GameManager.playerData.playerCharacter);
    }

    // Use this for initialization
    void Start()
    {
        refreshArea(false);
    }

    public void zoomToPlanet(int ID, bool animate)
    {
    }

    // Update is called once per frame
    void Update()
    {
        // While the button is held, a press that reaches the rightmost 3.5% of the screen turns
        // mouseEnabled off. It stays off for the rest of that hold, even if the pointer moves
        // back.
        if (Input.GetMouseButton(0))
        {
            if (Input.mousePosition.x < Screen.width * 0.965 && mouseEnabled)
            {
                mouseEnabled = true;
            }
            else
            {
                mouseEnabled = false;
            }
        }
        else
        {
            // Every frame with the button up schedules resetMouse 0.1 s later, so taps are
            // accepted again shortly after release.
            LeanTween.delayedCall(0.1f, resetMouse);
        }
    }

    void resetMouse()
    {
        mouseEnabled = true;
    }

    public void showMenu()
    {

        if (AudioManager.instance != null)
        {
            AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
        }

        GameObject newLoadScreen = Instantiate(Resources.Load("prefabs/UI/LoadingScreen", typeof(GameObject))) as GameObject;
        SceneManager.LoadScene("Menu");
    }

    public void nextArea()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
        }
        currentAreaID += 1;
        refreshArea(true);
    }

    public void prevArea()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
        }
        currentAreaID -= 1;
        refreshArea(true);
    }

    private void refreshArea(bool animate = true)
    {
        LevelData[] levelDatas = LEVELS.getLevels(currentAreaID);
        bool isLastLevelCompleted = false;
        // Buttons are looked up by name as LevelButton1 to LevelButton10. Any slot past the area's
        // level count is initialised as locked with no data.
        for (int i = 0; i < 10; i++)
        {
            LevelButton lb = GameObject.Find("LevelButton" + (i + 1)).GetComponent<LevelButton>();
            if (i < levelDatas.Length)
            {
                
                bool isUnlocked = false;
                int numStars = 0;
                float result = -1.00f;

                // The first level is unlocked once the player has at least one area unlocked.
                if(i==0 && GameManager.playerData.areasUnlocked >= 1)
                {
                    isUnlocked = true;
                }
             
                LevelProgress levelProgress = GameManager.playerData.getLevelProgress(levelDatas[i].levelID);
                if (levelProgress != null && levelProgress.completed)
                {
                    // A completed level is unlocked itself and flags the next slot to unlock.
                    isLastLevelCompleted = true;
                    isUnlocked = true;
                    result = levelProgress.result;
                    numStars = levelProgress.numStars;
                    
                }
                else
                {
                    
                    // Only the level right after a completed one opens. With A1 completed and A2
                    // not, A2 unlocks and the flag resets, so A3 stays locked unless it was
                    // completed itself.
                    if (i < levelDatas.Length && isLastLevelCompleted)
                        isUnlocked = true;

                    isLastLevelCompleted = false;
                }
     
                lb.init(i, currentAreaID, levelDatas[i], isUnlocked, numStars, result);

                // Links each level to the next as a 1-based number, so slot i = 0 stores
                // nextLevelIndex 2. These writes land on the shared static LevelData objects.
                if (i < levelDatas.Length - 1)
                {
                    lb.levelData.nextLevelArea = 1;
                    lb.levelData.nextLevelIndex = i + 2;
                }
            }
            else
            {
                lb.init(i, currentAreaID);
            }
        }
        // The previous-area button is hidden on the first area.
        if (currentAreaID == 1)
        {
            prevButton.gameObject.SetActive(false);
        }
        else
        {
            prevButton.gameObject.SetActive(true);
        }
        if (currentAreaID == LEVELS.NUM_AREAS)
        {
            nextButton.gameObject.SetActive(false);
        }
        else
        {
            nextButton.gameObject.SetActive(false);
        }

        headerText.GetComponent<Text>().text = "AREA 1";

        zoomToPlanet(currentAreaID, animate);
    }
}
