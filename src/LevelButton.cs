/*
 * Represents one tile on the level-select grid. LevelSelectManager calls init with the level's
 * progress, which sets the tile's number, stars and locked or unlocked look. A tap then saves the
 * area and loads the level's scene, but only if the level is unlocked and the manager's
 * mouseEnabled flag is on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public bool isInteractable;
    public bool isUnlocked;
    public int numStars;
    public int index;
    public int areaID;
    public float result;
    public LevelData levelData;

    public GameObject panel;
    public GameObject lockIcon;
    public GameObject levelText;
    public LevelStars levelStars;
    private LevelSelectManager manager;

    // Use this for initialization
    void Start()
    {
        // The manager must be found here before gotoLevel runs, because its mouseEnabled flag
        // gates every tap.
        manager = FindObjectOfType<LevelSelectManager>();
    }

    public void gotoLevel()
    {
        if (isUnlocked && manager.mouseEnabled)
        {
            if (AudioManager.instance != null)
            {
                AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
            }

            //Instantiate loading here
            GameObject newLoadScreen = Instantiate(Resources.Load("prefabs/UI/LoadingScreen", typeof(GameObject))) as GameObject;

            // The area is saved before the scene change so the next visit to level select reopens
            // this area.
            GameManager.playerData.lastAreaPlayed = areaID;
            GameManager.Save();

            GameManager.areaID = areaID;

            // index is 0-based and scene names are 1-based: index 2 in area 1 loads
            // Scenes/Levels/AREA_1/L_3.
            SceneManager.LoadScene("Scenes/Levels/AREA_" + areaID + "/L_" + (index + 1));
        }
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    public void init(int _index, int _areaID, LevelData _levelData = null, bool _isUnlocked = false, int _numStars = 0, float _result = -1)
    {
        index = _index;
        areaID = _areaID;
        levelData = _levelData;
        isUnlocked = _isUnlocked;
        numStars = _numStars;
        result = _result;

        // Global number shown on the tile: index 0 in area 2 gives 0 + 1 + 12 = 13.
        levelText.GetComponent<Text>().text = (index + 1 + ((areaID - 1) * LEVELS.NUM_LEVELS_PER_AREA)) + string.Empty;
       
        if (isUnlocked)
        {
            // A level counts as completed here when it has at least one star.
            unlockLevel(numStars > 0);
        }
        else
        {
            lockLevel();
        }
        levelStars.init(numStars);
    }

    public void unlockLevel(bool completed)
    {
        lockIcon.SetActive(false);
        levelText.SetActive(true);
        levelStars.gameObject.SetActive(true);
        // An unlocked but uncompleted tile keeps its current panel colour; only lockLevel resets
        // it to white.
        if (completed)
        {
            panel.GetComponent<Image>().color = new Color(38 / 255f, 215 / 255f, 119 / 255f);
        }
      
    }

    public void lockLevel()
    {
        lockIcon.SetActive(true);
        levelText.SetActive(false);
        levelStars.gameObject.SetActive(false);
        panel.GetComponent<Image>().color = new Color(1, 1, 1);
    }

}
