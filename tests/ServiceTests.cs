/*
 * Drives the game service flows through scripted Host input and checks the resulting UI text and
 * saved player data. Post stores results for any player, while Profile.now shifts the clock those
 * results are stamped with. Statuses records DBHandler events so a test can wait for a specific
 * one. Each test restores the clock or the service in a finally block so later tests start from a
 * normal state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs that talk to the game service: the highscores screen from a race and the daily awards.</summary>
public class ServiceTests
{
    /// <summary>
    /// The manager is looked up on each use rather than cached, so it always refers to the current
    /// scene.
    /// </summary>
    static LevelManager Manager => UnityEngine.Object.FindObjectOfType<LevelManager>();

    /// <summary>
    /// Gives null when no object of that name exists, which the null asserts on the loading text
    /// rely on.
    /// </summary>
    static Text Label(string name) => GameObject.Find(name)?.GetComponent<Text>();

    /// <summary>Another player's (or this player's) arcade result, posted as DBHandler posts it.</summary>
    static void Post(string uID, string name, float res)
    {
        // res + "" formats with the current culture; every call here happens while the normal
        // culture is in effect.
        using (var client = new WebClient())
            client.UploadValues(Environment.GetEnvironmentVariable("GAME_SERVICE_URL"), new NameValueCollection {
                { "action", "STORE_RESULT" }, { "uID", uID }, { "uName", name }, { "uAvatar", "2" }, { "pRes", "True" }, { "res", res + "" } });
    }

    /// <summary>Collects DBHandler's statuses until disposed.</summary>
    sealed class Statuses : List<string>, IDisposable
    {
        public Statuses() { DBHandler.OnUpdateStatus += Seen; }
        /// <summary>
        /// The list is locked on every access because the event handler and the Profile.Until
        /// polling both touch it.
        /// </summary>
        void Seen(object sender, ProgressEventArgs e) { lock (this) Add(e.Status); }
        public bool Has(string status) { lock (this) return Contains(status); }
        public new void Clear() { lock (this) base.Clear(); }
        /// <summary>
        /// Unsubscribing keeps statuses raised in later tests out of this list.
        /// </summary>
        public void Dispose() { DBHandler.OnUpdateStatus -= Seen; }
    }

    [Fact]
    public void TheHighscoresButtonInARaceListsBothPlayersSwitchesPeriodsAndExitResumes()
    {
        Profile.Fresh();
        UnityEngine.Random.InitState(5);
        // A fixed moment keeps the day and month boundaries below the same on every run.
        DateTime today = new DateTime(2099, 6, 15, 12, 0, 0);
        try
        {
            GameManager.init();
            string me = GameManager.playerData.playerName.ToUpper();
            // Twenty days back lands in the previous month, so the rival counts for all time but
            // not for this month; three days back stays in this month but not today.
            Profile.now = today.AddDays(-20);
            Post("rival-5", "Rival", 90000);
            Profile.now = today.AddDays(-3);
            // On a device whose culture writes a decimal comma, the result is sent and kept as it was.
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            // Only the result is sent under the comma culture, and the original culture is
            // restored right after.
            DBHandler.insertResult(80000.25f);
            CultureInfo.CurrentCulture = culture;
            Assert.True(Profile.Until(() => GameManager.playerData.dailyBest == 80000.25f));
            Profile.now = today;
            Host.Start("ARCADE");
            Host.Run("tilt=-1");
            // 130 frames with tilt held give the race time to start.
            Host.Frames(130);
            Assert.True(Manager.gameStarted);

            Host.Run("click=HighscoresBtn");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Manager.UI.activeSelf);
            // The list is filled once the service answers, so the test waits for the first name.
            Assert.True(Profile.Until(() => Label("name1").text != ""));
            // Rows read "rank." plus the upper-case name, which is why me was upper-cased.
            Assert.Equal(new[] { "1.RIVAL", "90000", "2." + me, "80000" }, new[] { Label("name1").text, Label("result1").text, Label("name2").text, Label("result2").text });
            Assert.Equal(GAMERULES.COLOR_HIGHSCORES_DEFAULT, Label("name1").color);
            Assert.Equal(GAMERULES.COLOR_HIGHSCORES_PLAYER, Label("result2").color);

            Host.Run("click=monthBtn");   // the rival's result is from last month
            Assert.Equal(new[] { "1." + me, "" }, new[] { Label("name1").text, Label("name2").text });
            Assert.Null(Label("highscoresLoadingText"));
            Host.Run("click=dayBtn");     // nothing today
            Assert.Equal("NO RESULTS", Label("highscoresLoadingText").text);
            Assert.Equal("", Label("name1").text);

            Host.Run("click=highscoresExitBtn");
            Assert.Null(UnityEngine.Object.FindObjectOfType<HighscoresScreen>());
            Assert.True(Manager.UI.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Manager.gamePaused);
        }
        finally { Profile.now = null; }
    }

    [Fact]
    public void AServiceThatCannotBeReachedLeavesTheHighscoresScreenLoading()
    {
        Profile.Fresh();
        // Stopping the service makes the highscores request fail; the finally block starts it
        // again.
        Profile.Service.Stop();
        try
        {
            using (var statuses = new Statuses())
            {
                Host.Start("ARCADE");
                Host.Run("click=HighscoresBtn");
                Assert.True(Profile.Until(() => statuses.Has("HIGHSCORES_FAILED")));
                // Two frames let the screen react to the failure before it is checked.
                Host.Frames(2);
            }
            Assert.Equal("LOADING", Label("highscoresLoadingText").text);
            Assert.Null(GameObject.Find("timeButtons"));
            Assert.Equal("", Label("name1").text);
        }
        finally { Profile.Service.Start(); }
    }

    [Fact]
    public void FocusDuringARacePaysPastDaysAwardsOnceADayAndTheDialogShowsAfterTheRun()
    {
        Profile.Fresh();
        Host.Start("L_1");
        string me = GameManager.playerData.playerGUID, name = GameManager.playerData.playerName;
        // With the last award date set to yesterday, results from earlier days count as unpaid.
        GameManager.playerData.awardDate = DateTime.Now.AddDays(-1).DayOfYear;   // last opened yesterday
        DateTime noon = DateTime.Now.Date.AddHours(12);
        try
        {
            Profile.now = noon.AddDays(-3);
            // Alone on that day, 700 takes first place; the next day the rival's 900 beats 600,
            // giving one gold and one silver.
            Post(me, name, 700);                 // first that day: gold
            Profile.now = noon.AddDays(-2);
            Post("rival-10", "Rival", 900);
            Post(me, name, 600);                 // second: silver
            Profile.now = null;

            Host.Run("tilt=-1");
            Host.Frames(150);
            Assert.True(Manager.gameStarted);
            using (var statuses = new Statuses())
            {
                Host.Run("focus=1");
                Assert.True(Profile.Until(() => statuses.Has("GET_AWARDS")));
                // Coins are paid on receipt: 12 for the gold plus 8 for the silver.
                Assert.Equal(12 + 8, GameManager.playerData.numCoins);
                Assert.Null(UnityEngine.Object.FindObjectOfType<DialogBox>());   // not during the run

                statuses.Clear();
                Host.Run("focus=1");
                Host.Frames(15);
                // A highscores answer arriving while GET_AWARDS stays unseen shows the second
                // focus asked for no awards.
                DBHandler.getHighscores();           // answered after anything asked before it
                Assert.True(Profile.Until(() => statuses.Has("HIGHSCORES_SUCCESS")));
                Assert.False(statuses.Has("GET_AWARDS"));
            }

            // 800 frames let the run end; only then does the dialog show the whole +20.
            Host.Frames(800);
            Assert.True(Manager.isGameOver);
            Assert.Equal("+20", Label("awardCoinsText").text);
            Assert.False(Manager.UI.activeSelf);
            int coins = GameManager.playerData.numCoins;
            Host.Run("click=awardCloseBtn");
            Assert.Null(UnityEngine.Object.FindObjectOfType<DialogBox>());
            Assert.True(Manager.UI.activeSelf);

            GameManager.inited = false;
            GameManager.playerData = null;
            // Reloading from disk shows the coins and the award counts were saved.
            GameManager.init();
            Assert.Equal(coins, GameManager.playerData.numCoins);
            Assert.Equal(new[] { 1, 1, 0, 0 }, GameManager.playerData.awards);
        }
        finally
        {
            Profile.now = null;
            GameManager.endPendingAward();
        }
    }
}
