/*
 * Sends game data to a web service as form posts and reports some results through the
 * OnUpdateStatus event. Each public request method builds a NameValueCollection from the shared
 * default fields, adds privacy, unlock or result fields where needed, and passes it to send. send
 * appends it to a shared queue and starts a BackgroundWorker only when the queue was empty. Each
 * worker posts the head item, parses the reply into dbResultData, removes the item and starts the
 * next one, so requests go out one at a time in call order. Every request method reads
 * GameManager.playerData through generateDefault, so that data must be loaded first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Collections.Specialized;

public static class DBHandler  {

    public delegate void StatusUpdateHandler(object sender, ProgressEventArgs e);
    /// <summary>
    /// Handlers run on the BackgroundWorker's thread-pool thread, not on Unity's main thread.
    /// </summary>
    public static event StatusUpdateHandler OnUpdateStatus;

    public enum QueryStates { PRIVACY, GET_HIGHSCORES, STORE_RESULT, UPDATE_USER, UPDATE_LEVEL,GET_TOP, GET_AWARDS};
    static string url = System.Environment.GetEnvironmentVariable("GAME_SERVICE_URL") ?? "https://game-service.example/TurboHandler.ashx";

    /// <summary>
    /// Pending requests in call order; the head stays in the list while it is posted, so a nonzero
    /// count means a worker is running.
    /// </summary>
    static List<NameValueCollection> queue = new List<NameValueCollection>();

    /// <summary>
    /// Pairs from the latest reply, replaced by every successful request whatever its action.
    /// </summary>
    public static Dictionary<string, string> dbResultData;


    static void UpdateStatus(string status) {
        if (OnUpdateStatus != null) {
            ProgressEventArgs args = new ProgressEventArgs(status);
            OnUpdateStatus(null, args);
        }    
    }

    public static void updatePrivacy() {
        NameValueCollection data = new NameValueCollection();

        data = generateDefault(data,QueryStates.PRIVACY);

        data = generatePrivacyData(data);

        send(data);
    }

    public static void updateLevel(LevelProgress progress)
    {
        NameValueCollection data = new NameValueCollection();

        data = generateDefault(data, QueryStates.UPDATE_LEVEL);

        // The indexer replaces any existing res value instead of joining it; invariant culture
        // gives the same number format on every device locale.
        data["res"] = progress.result.ToString(System.Globalization.CultureInfo.InvariantCulture);

        send(data);
    }

    public static void updatePlayer() {
        NameValueCollection data = new NameValueCollection();

        data = generateDefault(data, QueryStates.UPDATE_USER);

        data = generatePrivacyData(data);

        send(data);
    }

    public static void insertResult(float result) {
        // Skipped when the player has turned off public results; getTopScores and getAwards have
        // the same guard, but getHighscores does not.
        if (GameManager.playerData.publicResults)
        {
            NameValueCollection data = new NameValueCollection();

            data = generateDefault(data, QueryStates.STORE_RESULT);

            data = generatePrivacyData(data);

            data = generateVariablesData(data);

            data.Add("res", result.ToString(System.Globalization.CultureInfo.InvariantCulture));

            send(data);
        }
    }

    public static void getTopScores() {
        if (GameManager.playerData.publicResults)
        {
            NameValueCollection data = new NameValueCollection();

            data = generateDefault(data, QueryStates.GET_TOP);

            send(data);
        }
    }

    public static void getHighscores() {
        NameValueCollection data = new NameValueCollection();

        data = generateDefault(data, QueryStates.GET_HIGHSCORES);

        send(data);
    }

    public static void getAwards()
    {
        if (GameManager.playerData.publicResults)
        {
            NameValueCollection data = new NameValueCollection();

            data = generateDefault(data, QueryStates.GET_AWARDS);

            send(data);
            log.a(new object[] { data });
        }

    }

    /// <summary>
    /// Every request carries these four fields; action is the enum name, e.g. GET_TOP, which
    /// bw_DoWork matches to choose a status.
    /// </summary>
    static NameValueCollection generateDefault(NameValueCollection data,QueryStates action)
    {
        data.Add("passKey", "YOUR_PASS_KEY");
        data.Add("version", GAMERULES.VERSION);
        data.Add("action", action.ToString());
        data.Add("uID", GameManager.playerData.playerGUID);

        return data;
    }

    static NameValueCollection generatePrivacyData(NameValueCollection data)
    {
        data.Add("pRes", GameManager.playerData.publicResults.ToString());
        data.Add("uName", GameManager.playerData.playerName+"");
        data.Add("uAvatar", GameManager.playerData.playerCharacter.ToString());

        return data;
    }

    /// <summary>
    /// Each unlock list is sent as a count key plus numbered keys: unlockedMusic [3, 5] gives nT=2,
    /// t0=3, t1=5, and characters and combos use nC/c and nS/s the same way.
    /// </summary>
    static NameValueCollection generateVariablesData(NameValueCollection data) {
        data.Add("coins", GameManager.playerData.numCoins+"");
        data["nT"] = GameManager.playerData.unlockedMusic.Count + "";

        for (int i = 0; i < GameManager.playerData.unlockedMusic.Count;i++ )
            data["t"+i] = GameManager.playerData.unlockedMusic[i].ToString();

        data["nC"] = GameManager.playerData.unlockedCharacters.Count + "";

        for (int i = 0; i < GameManager.playerData.unlockedCharacters.Count; i++)
            data["c" + i] = GameManager.playerData.unlockedCharacters[i].ToString();

        data["nS"] = GameManager.playerData.unlockedCombos.Count + "";

        for (int i = 0; i < GameManager.playerData.unlockedCombos.Count; i++)
            data["s" + i] = GameManager.playerData.unlockedCombos[i].ToString();


        return data;
    }

    /// <summary>
    /// The lock makes the add and the check one step, so only the call that leaves exactly one item
    /// starts a worker. Later calls just wait in the list until the running worker chains to them.
    /// </summary>
    public static void send(NameValueCollection data)
    {
        lock (queue) {
            queue.Add(data);

            if (queue.Count == 1)
                nextQueue();
        }
    }

    static void nextQueue()
    {
        if (queue.Count > 0) { 
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker(); 
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork); 
            worker.RunWorkerAsync(); 
        }
    }

    static void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    { 
        string status = string.Empty;

        using (var wb = new WebClient())
        {
            NameValueCollection data = queue[0];
            bool success;
            try
            {
                var response = wb.UploadValues(url, data);
                string responseAsString = System.Text.Encoding.UTF8.GetString(response);
                // Turns a reply like a=1&b=2 into {a:1, b:2}; a segment without '=' or a repeated
                // key throws here, and the catch below then treats the request as failed.
                dbResultData = responseAsString.Split('&')
                    .Select(value => value.Split('='))
                    .ToDictionary(pair => pair[0], pair => pair[1]);
                success = true;
            }
            catch(System.Exception ex)
            {
                success = false;
                UnityEngine.Debug.Log("ERROR DB: " + ex.Message);
            }

            // Only GET_HIGHSCORES reports failure; GET_TOP and GET_AWARDS report success only.
            // STORE_RESULT stores the sent score as dailyBest instead of raising a status, and
            // other actions raise nothing.
            if (data["action"] == QueryStates.GET_HIGHSCORES.ToString())
            {
                if (success)
                    status = "HIGHSCORES_SUCCESS";
                else
                    status = "HIGHSCORES_FAILED";
            }
            else if (data["action"] == QueryStates.STORE_RESULT.ToString())
            {
                if (success)
                {
                    // Uses the res value that was sent, not anything from the reply, and saves it
                    // to disk.
                    GameManager.playerData.dailyBest = float.Parse(data["res"], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    GameManager.Save();
                }
                else { }
            }
            else if (data["action"] == QueryStates.GET_TOP.ToString())
            {
                if (success)
                    status = "TOP_UPDATED";
                else { }
            }
            else if (data["action"] == QueryStates.GET_AWARDS.ToString())
            {
                if (success)
                    status = "GET_AWARDS";
                else
                    { }
            }
            else { }


        }

        // The head is removed only after this pause, and the next worker starts under the lock
        // before this request's status event is raised.
        System.Threading.Thread.Sleep(100);
        lock (queue) {
            queue.RemoveAt(0);

            nextQueue();
        }

        if(status != string.Empty)
            UpdateStatus(status);
        
    }


    
}
