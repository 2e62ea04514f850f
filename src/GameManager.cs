/*
 * Keeps global game state in static fields: the loaded PlayerData, the current level's progress
 * and data, ad state and pending coin awards. init must run first; it sets the save path, loads or
 * creates the player data through Load, and marks the manager inited so that later calls return at
 * once. Save and Load share one binary file, and Save writes only after Load has created it. Ad
 * results and closed Admob events become status strings raised through OnUpdateStatus. parseAwards
 * turns award counts from a key/value reply into coins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using UnityEngine.Advertisements;



public static class GameManager {

    public static int areaID = 1;

    //ADS
    private static string gameId = "YOUR_UNITY_ADS_GAME_ID";
    private static string admobId = "YOUR_ADMOB_AD_UNIT_ID";


    public static bool isAndroid = true;

    public delegate void StatusUpdateHandler(object sender, ProgressEventArgs e);
    /// <summary>
    /// Raised with statuses such as REWARD_COMPLETED, SKIP, FAILED or ADMOB, and with an empty
    /// string when an ad result matches none of the handled cases.
    /// </summary>
    public static event StatusUpdateHandler OnUpdateStatus;


    public static PlayerData playerData;
    public static LevelProgress currentLevelProgress;
    public static LevelData currentLevelData;

    public static bool inited = false;

    public enum GameStates { LEVEL_SELECT, HIGHSCOERS, MENU,PROFILE,STORE,MUSIC,UPGRADES, SPLASH, CHARACTER_SELECT, ARCADE, CAMPAIGN };
    public static GameStates GAME_STATE;

    private static string fileLocation;
    
    public static bool isMobile = false;

    public static string recordingFilePath;

    public static bool awardPending = false;
    public static int awardCoins = 0;

	// Use this for initialization
	public static void init () {
        if (inited)
            return;

        // Ad setup failures are swallowed, so a failing ad service does not stop the save data
        // from loading below.
        try
        {
            Advertisement.Initialize(gameId);
            loadAdmob();
        }
        catch (Exception e)
        { }

        // Must be set before Load or any Save, since both use this path.
        fileLocation = Application.persistentDataPath + "/info1.dat";

        Load();
        if (AudioManager.instance != null)
            AudioManager.instance.playTrack(playerData.playerCharacter); 

        inited = true;
	}

    /// <summary>
    /// Known level IDs take their stored progress and level data from LEVELS. Any other ID is quick
    /// play, with fresh progress and data built from the optional arguments, which known levels
    /// ignore.
    /// </summary>
    public static void setupLevel(string levelID,float baseSpeed=1f,int numLaps=1,bool flipLap=false) {
        if (LEVELS.hasLevel(levelID))
        {
            currentLevelProgress = LoadLevelProgress(levelID);
        }
        else
        { //QUICK PLAY
            currentLevelProgress = new LevelProgress();
            currentLevelProgress.levelID = levelID;
        }

        if (LEVELS.hasLevel(levelID))
        {
            currentLevelData = LEVELS.getLevelData(levelID);
        }
        else
        { //quick play
            currentLevelData = new LevelData(levelID, baseSpeed, numLaps,flipLap);
        }


        // A bestPosition of -1 counts as unset and is replaced with 4.
        if (currentLevelProgress.bestPosition == -1)
            currentLevelProgress.bestPosition = 4;

        recordingFilePath = "Assets/Resources/Recordings/" + currentLevelData.levelID;
    }

    /// <summary>
    /// Replaces the stored entry that has the same levelID with a new LevelProgress holding the
    /// five current fields. When no entry matches, it only logs an error and still saves.
    /// </summary>
    public static void SaveCurrentLevel()
    {
        bool found = false;
        for (int i = 0; i < playerData.levels.Count;i++) {
            if (playerData.levels[i].levelID == currentLevelProgress.levelID)
            {
                LevelProgress progressCopy = new LevelProgress();
                progressCopy.levelID = currentLevelProgress.levelID;
                progressCopy.numStars = currentLevelProgress.numStars;
                progressCopy.result = currentLevelProgress.result;
                progressCopy.completed = currentLevelProgress.completed;
                progressCopy.bestPosition = currentLevelProgress.bestPosition;
                playerData.levels[i] = progressCopy;
                found = true;
                break;
            }
        }

        if (!found)
            Debug.Log("ERROR SAVING LEVEL: " + currentLevelProgress.levelID);

        Save();
    }

    /// <summary>
    /// Returns the first stored entry for levelID. Otherwise it adds a new entry with only levelID
    /// set and saves at once, so the next call finds that entry.
    /// </summary>
    public static LevelProgress LoadLevelProgress(string levelID)
    {
        bool createNew = true;
        LevelProgress lvl = new LevelProgress();
        for (int i = 0; i < playerData.levels.Count; i++)
        {
            if (playerData.levels[i].levelID == levelID) {
                createNew = false;
                lvl = playerData.levels[i];
                break;
            }
        }

        if (createNew)
        {
            lvl.levelID = levelID;
            playerData.levels.Add(lvl);
            Save();
        }

        return lvl;
    }



     public static void Save()
    {
        // Save only overwrites an existing file; before Load has created one, a call just logs an
        // error.
        if (!File.Exists(fileLocation))
        {
            Debug.Log("ERROR: SAVE FILE NOT FOUND:" + fileLocation);
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream saveFile = File.Open(fileLocation, FileMode.Open);
        bf.Serialize(saveFile, playerData);
        saveFile.Close();
    }

    /// <summary>
    /// An existing file is read back, with SaveDataBinder limiting which types may appear. A
    /// missing file means a first run: a full default PlayerData is built, written and announced to
    /// the server.
    /// </summary>
    public static void Load()
    {
        if (File.Exists(fileLocation))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            using (FileStream saveFile = File.Open(fileLocation, FileMode.Open))
                playerData = (PlayerData)bf.Deserialize(saveFile);
        }
        else
        {
            playerData = new PlayerData();
            // The suffix runs from 1 to 999, because the int overload of Range excludes its upper
            // bound.
            playerData.playerName = "Player_" + UnityEngine.Random.Range(1, 1000);
            playerData.playerGUID = System.Guid.NewGuid().ToString();
            playerData.playerCharacter = 1;
            playerData.selectedCombo = 1;
            playerData.publicResults = true;
            playerData.levels = new List<LevelProgress>();
            playerData.areasUnlocked = 1;
            playerData.lastAreaPlayed = 1;
            playerData.highscore = 0;
            playerData.unlockedCharacters = new List<int>();
            playerData.unlockedMusic = new List<int>();
            playerData.unlockedCombos = new List<int>();
            playerData.unlockedCharacters.Add(1);
            playerData.numCoins = 0;
            playerData.tutorialCompleted = false;
            playerData.tutorial2Completed = false;
            playerData.adsUnlocked = false;
            playerData.adCount = 0;
            // -1 means no rewarded ad has been watched yet, which canWatchDailyAd treats as
            // allowed.
            playerData.adDay = -1;
            playerData.showNotifications = true;
            playerData.notificationShowed = false;
            playerData.tiltControls = true;
            playerData.vibrate = true;
            playerData.startDay = System.DateTime.Now.DayOfYear;
            playerData.selectedItem = GAMERULES.AMMO_TYPES.BULLET;

            // Four counters in gold, silver, bronze, wood order, matching the indexes parseAwards
            // compares.
            playerData.awards = new int[4];
            playerData.awardDate = System.DateTime.Now.DayOfYear;
            playerData.splashHintID = 0;

            playerData.hasJumped = false;
            playerData.hasSetup = false;

			playerData.musicMuted = false;
			playerData.soundMuted = false;

            // The file does not exist yet at this point, so this sets the daily-best fields in
            // memory and the Serialize below is the write that stores them.
            resetDailyBest();
            BinaryFormatter bf = new BinaryFormatter();
            FileStream saveFile = File.Create(fileLocation);
            bf.Serialize(saveFile, playerData);
            saveFile.Close();

            // Queues a request that reads playerData, so it comes after every field is set.
            DBHandler.updatePlayer();
        }
    }

    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves each type name in the save stream and throws SerializationException for a type
        /// that is unknown or not allowed, which makes Deserialize fail.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !isAllowedType(type))
                throw new SerializationException("Unexpected type in save file: " + typeName);
            return type;
        }

        /// <summary>
        /// Allows arrays and List&lt;&gt; whose element types are allowed, primitives, enums,
        /// string, DateTime and any type from the assembly that defines PlayerData. For example,
        /// List&lt;int&gt; and int[] pass, while a Dictionary does not.
        /// </summary>
        private static bool isAllowedType(Type type)
        {
            if (type.IsArray)
                return isAllowedType(type.GetElementType());

            if (type.IsGenericType)
            {
                if (type.GetGenericTypeDefinition() != typeof(List<>))
                    return false;
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!isAllowedType(arg))
                        return false;
                }
                return true;
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime))
                return true;

            return type.Assembly == typeof(PlayerData).Assembly;
        }
    }

    public static void resetDailyBest()
    {
        playerData.dailyBest = 0;
        playerData.dailyBestResetDay = DateTime.Now.DayOfYear;
        GameManager.Save();
    }

    public static void showAdmob()
    {
    }

    private static void loadAdmob()
    {
        
    }

    /// <summary>
    /// A later year or a later day of the year allows another ad. An ad watched on day 365 passes
    /// the year check on day 1 of the next year, while a second try on day 200 after watching on
    /// day 200 returns false.
    /// </summary>
    public static bool canWatchDailyAd()
    {

        if (playerData.adDay == -1)
        {
            return true;
        }

        int today = DateTime.Now.DayOfYear;
        int thisYear = DateTime.Now.Year;

        if (thisYear > playerData.adYear)
            return true;
        
        if (today > playerData.adDay)
            return true;

        return false;
    }

    public static void watchRewardedAd()
    {
        DateTime today = DateTime.Now;
        playerData.adDay = today.DayOfYear;
        playerData.adYear = today.Year;
    }

    public static void handleAdmob(object sender, EventArgs args)
    {
        log.a(new object[] { "ADMOB EVENT" });
    }

    /// <summary>
    /// Reloads the Admob ad and raises ADMOB.
    /// </summary>
    public static void handleAdmobClosed(object sender,EventArgs args)
    {
        try
        {
        }
        catch (Exception e)
        {

        }
        loadAdmob();
        UpdateStatus("ADMOB");
    }

    private static void UpdateStatus(string status) {
        if (OnUpdateStatus != null) {
            ProgressEventArgs args = new ProgressEventArgs(status);
            OnUpdateStatus(null, args);
        }    
    }


    public static bool isAdRewardReady()
    {
        string zoneId = "rewardedVideoZone";
        return Advertisement.IsReady(zoneId);
    }

    public static bool isAdReady() {
        return Advertisement.IsReady();
    }

    /// <summary>
    /// Shows the ad only when the rewarded zone is ready; otherwise nothing happens and no status
    /// is raised.
    /// </summary>
    public static void showAdRewarded() {
        string zoneId = "rewardedVideoZone";
        ShowOptions options = new ShowOptions();
        options.resultCallback = adRewardHandler;
        if (Advertisement.IsReady(zoneId))
            Advertisement.Show(zoneId,options);
    }


    /// <summary>
    /// An unlisted result leaves status empty, and the empty status is still raised.
    /// </summary>
    private static void adRewardHandler(ShowResult result)
    {
        string status = string.Empty;
        if (result == ShowResult.Finished)
            status = "REWARD_COMPLETED";
        else if (result == ShowResult.Skipped)
            status = "SKIP";
        else if (result == ShowResult.Failed)
            status = "FAILED";



        UpdateStatus(status);
    }
	
    /// <summary>
    /// The flag is read by adEvent when the ad ends; exceptions from Show are ignored.
    /// </summary>
    public static void showAd(bool rewarded=false) {
		awaitingReward = rewarded;
        try
        {
            Advertisement.Show(new ShowOptions { resultCallback = adEvent });
        }
        catch (Exception e)
        { }
    }

    private static bool awaitingReward = false;
    /// <summary>
    /// A finished ad grants one coin only when showAd asked for a reward. The flag is cleared for
    /// every result, so the next plain ad grants nothing.
    /// </summary>
    private static void adEvent(ShowResult result) {
        string status = string.Empty;
        if (result == ShowResult.Finished) {
			if(awaitingReward)
			{
				playerData.numCoins++;
				status = "COMPLETED_REWARD";
			}
			else
				status = "COMPLETED";
        } else if (result == ShowResult.Skipped) {
            status = "SKIP";
        } else if (result == ShowResult.Failed) {
            status = "FAILED";
        }

		awaitingReward = false;
        UpdateStatus(status);
    }

    /// <summary>
    /// Returns true on any platform other than Android or iPhone, when adsUnlocked is set, or when
    /// a Unity ad is not ready or is already showing. In the Admob branch readiness stays true, so
    /// only the platform and adsUnlocked checks apply.
    /// </summary>
    public static bool adDisabled(bool isAdmob) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return true;

        bool adReady = true;

        if (isAdmob)
        {
        }
        else {
            adReady = Advertisement.IsReady();
            if (Advertisement.isShowing)
                adReady = false;
        }

        return playerData.adsUnlocked || !adReady;
    }
	
    /// <summary>
    /// Builds a resource path: id 3 gives prefabs/Characters/CHAR3, and the default -1 gives
    /// CHAR-1.
    /// </summary>
    public static string getPlayerCharacterModel(int id=-1) {
		string prefix = "CHAR"+id;
        return "prefabs/Characters/"+prefix;
    }

    /// <summary>
    /// Runs at most once per day of the year, and later calls that day return 0. Missing keys count
    /// as 0, and a non-numeric value makes int.Parse throw. Coins are the rise in each count times
    /// 12, 8, 4 or 2: stored {1,0,2,0} with agold=2 and abronze=3 gives 12 + 4 = 16.
    /// </summary>
    public static int parseAwards(Dictionary<string, string> resultData) {
        int numCoins = 0;

        if (GameManager.playerData.awardDate != System.DateTime.Now.DayOfYear)
        {
            GameManager.playerData.awardDate = System.DateTime.Now.DayOfYear;
            int ga = 0;
            int sa = 0;
            int ba = 0;
            int wa = 0;

            if (resultData.ContainsKey("agold"))
                ga = int.Parse(resultData["agold"]);
            if(resultData.ContainsKey("asilver"))
                sa = int.Parse(resultData["asilver"]);
            if (resultData.ContainsKey("abronze"))
                ba = int.Parse(resultData["abronze"]);
            if (resultData.ContainsKey("awood"))
                wa = int.Parse(resultData["awood"]);

            numCoins += (ga - GameManager.playerData.awards[0]) * 12;
            numCoins += (sa - GameManager.playerData.awards[1]) * 8;
            numCoins += (ba - GameManager.playerData.awards[2]) * 4;
            numCoins += (wa - GameManager.playerData.awards[3]) * 2;

            GameManager.playerData.awards = new int[] { ga, sa, ba, wa };

            // The new date and counts reach disk only when coins were added; otherwise they stay
            // in memory until the next Save.
            if (numCoins > 0)
            {
                GameManager.playerData.numCoins += numCoins;
                GameManager.Save();
            }
            else if (numCoins < 0) {
                log.a(new object[] { "COIN ERROR: "+ga,sa,ba,wa,GameManager.playerData.awards[0], GameManager.playerData.awards[1], GameManager.playerData.awards[2], GameManager.playerData.awards[3] });
            }
        }


        return numCoins;
    }

    public static void initPendingAward(int numCoins) {
        // A zero amount leaves no award pending.
        if (numCoins == 0)
            return;

        awardPending = true;
        awardCoins = numCoins;
    }

    public static void endPendingAward() {
        awardPending = false;
        awardCoins = 0;
    }
}
