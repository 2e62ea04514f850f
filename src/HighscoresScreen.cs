/*
 * Drives a highscores panel with four time-range lists (all, month, week, day) and matching tab
 * buttons. init collects the row objects, wires the buttons and shows the loading screen.
 * initLists only stores the lists and sets hasLoaded; on the next frame Update shows the tab
 * buttons and the all-time list. Each tab switch blanks every row and refills rows from the chosen
 * list, and exit restores the caller's UI and resumes a running level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HighscoresScreen : MonoBehaviour {

    public Button exitBtn;
    public Button allBtn;
    public Button monthBtn;
    public Button weekBtn;
    public Button dayBtn;

    public Text topText;
    public GameObject loadingScreen;
    public GameObject timeButtons;

    public List<HighscoresUser> resultsAll;
    public List<HighscoresUser> resultsMonth;
    public List<HighscoresUser> resultsWeek;
    public List<HighscoresUser> resultsDay;

    ListTypes currentListType;

    List<HighscoresUser> currentList;

    /// <summary>
    /// Every HighscoresUserItem found at init time; refreshButtons blanks all of them before a list
    /// is drawn.
    /// </summary>
    List<GameObject> userObjects;

    public enum ListTypes { ALL, MONTH, WEEK, DAY };

    /// <summary>
    /// hasLoaded marks the lists as ready, and hasSetup keeps Update's setup to a single run after
    /// each init.
    /// </summary>
    bool hasLoaded = false;
    bool hasSetup = false;

    GameObject targetUI;

    LevelManager manager;

    void Awake() {
        if(FindObjectOfType<LevelManager>()) {
            manager = FindObjectOfType<LevelManager>();
        }
    }

	public void init(GameObject targetUI) {
        this.targetUI = targetUI;

        userObjects = new List<GameObject>();
        // FindObjectsOfType returns only active objects, so the rows must be active when init
        // runs.
        HighscoresUserItem[] items = FindObjectsOfType<HighscoresUserItem>();
        foreach (HighscoresUserItem item in items)
        {
            userObjects.Add(item.gameObject);
        }

        // Shows TOP 20 with the default NUM_HIGHSCORES.
        topText.text = "TOP " + GAMERULES.NUM_HIGHSCORES;

        exitBtn.onClick.AddListener ( () => {this.exit();} );
        allBtn.onClick.AddListener ( () => {this.showAll();} );
        monthBtn.onClick.AddListener ( () => {this.showMonth();} );
        weekBtn.onClick.AddListener ( () => {this.showWeek();} );
        dayBtn.onClick.AddListener ( () => {this.showDay();} );

        loadingScreen.SetActive(true);
        timeButtons.SetActive(false);

        hasLoaded = false;
        hasSetup = false;
        currentListType = ListTypes.ALL;

        refreshButtons();
	}

    public void initLists(List<HighscoresUser> resultsAll,
        List<HighscoresUser> resultsMonth,
        List<HighscoresUser> resultsWeek,
        List<HighscoresUser> resultsDay)
    {
        hasLoaded = true;
        this.resultsAll = resultsAll;
        this.resultsMonth = resultsMonth;
        this.resultsWeek = resultsWeek;
        this.resultsDay = resultsDay;
    }

    /// <summary>
    /// Clearing the flag stops Update's setup if the lists have not been shown yet; once setup has
    /// run, this has no visible effect.
    /// </summary>
    public void showError() {
        hasLoaded = false;
    }

    void showAll(){
        currentList = resultsAll;
        currentListType = ListTypes.ALL;
        refreshList ();
    }

    void showMonth(){
        currentList = resultsMonth;
        currentListType = ListTypes.MONTH;
        refreshList ();
    }

    void showWeek(){
        currentList = resultsWeek;
        currentListType = ListTypes.WEEK;
        refreshList ();
    }

    void showDay(){
        currentList = resultsDay;
        currentListType = ListTypes.DAY;
        refreshList ();
    }

    /// <summary>
    /// Rows are filled by name, HighscoresUserItem1 for index 0 and so on, so the scene needs one
    /// such object for each list entry. Rows beyond the list stay blank from refreshButtons.
    /// </summary>
    public void refreshList() {
        refreshButtons ();

        if (currentList.Count > 0) { 
            loadingScreen.SetActive ( false);
        } else {
            // Reuses the loading overlay as the empty message, and its text stays NO RESULTS
            // afterwards.
            loadingScreen.GetComponentInChildren<Text>().text = "NO RESULTS";
            loadingScreen.SetActive ( true);
        }

        for (int i = 0; i < currentList.Count; i++)
        {
            HighscoresUser user = currentList[i];

            GameObject.Find ("HighscoresUserItem" + (i + 1)).GetComponent<HighscoresUserItem> ().init (user);
        }
    }

    void refreshButtons() {
        Color unselected = new Color (1, 1, 1, 1);
        // The selected tab gets a green-cyan tint on both its image and its label; the others are
        // plain white.
        Color selected = new Color (0, 1, 0.8f, 1);

        allBtn.GetComponent<Image>().color = unselected;
        monthBtn.GetComponent<Image>().color = unselected;
        weekBtn.GetComponent<Image>().color = unselected;
        dayBtn.GetComponent<Image>().color = unselected;

        dayBtn.GetComponentInChildren<Text>().color = unselected;
        monthBtn.GetComponentInChildren<Text>().color = unselected;
        weekBtn.GetComponentInChildren<Text>().color = unselected;
        allBtn.GetComponentInChildren<Text>().color = unselected;


        if (currentListType == ListTypes.ALL) {
            allBtn.GetComponent<Image>().color = selected;
            allBtn.GetComponentInChildren<Text>().color = selected;
        }
        else if (currentListType == ListTypes.MONTH) {
            monthBtn.GetComponent<Image>().color = selected;
            monthBtn.GetComponentInChildren<Text>().color = selected;
        }
        else if (currentListType == ListTypes.WEEK) {
            weekBtn.GetComponent<Image>().color = selected;
            weekBtn.GetComponentInChildren<Text>().color = selected;
        }
        else if (currentListType == ListTypes.DAY) {
            dayBtn.GetComponent<Image>().color = selected;
            dayBtn.GetComponentInChildren<Text>().color = selected;
        }

        // Blanks every row so that a shorter list leaves no entries from the previous tab.
        foreach (GameObject item in userObjects) {
            item.GetComponent<HighscoresUserItem>().nameText.text = string.Empty;
            item.GetComponent<HighscoresUserItem>().resultText.text = string.Empty;
        }
    }

    void exit(){
        targetUI.SetActive (true);
        // Destroy takes effect at the end of the frame, so the resume and the sound below still
        // run.
        Destroy (gameObject);

        if (manager != null) {
            Time.timeScale = 1;
            manager.pauseGame(false);
        }

        if (AudioManager.instance != null)
            AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
    }

	void Update () {
        // The first frame that sees hasLoaded shows the tabs and the all-time list.
        if (hasLoaded && !hasSetup) {
            hasSetup = true;

            timeButtons.SetActive(true);
            showAll();
        }
	}


}
