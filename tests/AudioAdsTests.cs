/*
 * Tests music across scenes, ad gating and payouts, the daily ad limit, and the reminder left when
 * the app loses focus. Player builds a fresh saved profile and lets a test change settings before
 * the save, so that scenes started afterwards read them. ShowAd resets the ad answer in a finally
 * block, and the platform is put back to LinuxPlayer, so that later tests start alike.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class AudioAdsTests
{
    static AudioManager Audio => AudioManager.instance;

    /// <summary>A fresh profile, loaded, with the settings set up before the game starts.</summary>
    static PlayerData Player(Action<PlayerData> setup = null)
    {
        Profile.Fresh();
        GameManager.init();
        setup?.Invoke(GameManager.playerData);
        GameManager.Save();
        return GameManager.playerData;
    }

    [Fact]
    public void MusicFollowsTheCharacterAcrossScenesAndMutesKeepTheTrackChosenButSilent()
    {
        Player(p => p.unlockedCharacters.Add(3));
        Host.Start("CharacterSelect");
        AudioManager audio = Audio;
        // A fresh profile starts on track 1 with the music playing.
        Assert.Equal((1, true), (audio.currentTrackID, audio.musicSource.isPlaying));

        Host.Run("tap=CharacterSelectButton3");
        Host.Frames(10);
        Assert.Equal(3, audio.currentTrackID);
        // Ten frames after the switch the track is 3 but the volume is still below 0.7; 50 frames
        // later it is back at 1.
        Assert.True(audio.musicSource.volume < 0.7f);
        Host.Frames(50);
        Assert.Equal(1f, audio.musicSource.volume);
        Host.Run("tap=CharacterSelectButton3");
        Host.Frames(10);
        // Tapping the character already chosen leaves the volume at 1.
        Assert.Equal(1f, audio.musicSource.volume);

        Engine.Build(() => Scenes.AudioManager());
        SceneManager.LoadScene("Profile");
        Host.Frames(1);
        // After Profile loads, the same AudioManager is the only one, so it outlives the scene
        // change.
        Assert.Same(audio, Object.FindObjectsOfType<AudioManager>().Single());
        Host.Run("click=musicBtn");
        Host.Run("click=soundBtn");
        Assert.False(audio.musicSource.isPlaying);

        SceneManager.LoadScene("CharacterSelect");
        Host.Frames(1);
        Host.Run("tap=CharacterSelectButton1");
        Host.Run("click=exitBtn");
        Host.Frames(60);
        // Choosing character 1 while muted sets track 1 but keeps the music and every sound source
        // silent.
        Assert.Equal((1, false), (audio.currentTrackID, audio.musicSource.isPlaying));
        Assert.DoesNotContain(audio.soundSources, s => s.isPlaying);
        Assert.Same(audio, AudioManager.instance);
    }

    [Fact]
    public void AdsAreDisabledOffMobileWhenUnlockedOrWhenNoneIsReady()
    {
        Player();
        try
        {
            Advertisement.SetAnswer(true, ShowResult.Finished);
            // On the default LinuxPlayer platform ads are disabled even when one is ready; on
            // Android they are enabled until adsUnlocked is set or none is ready.
            Assert.True(GameManager.adDisabled(false));
            Application.platform = RuntimePlatform.Android;
            Assert.False(GameManager.adDisabled(false));
            GameManager.playerData.adsUnlocked = true;
            Assert.True(GameManager.adDisabled(false));
            GameManager.playerData.adsUnlocked = false;
            Advertisement.SetAnswer(false, ShowResult.Failed);
            Assert.True(GameManager.adDisabled(false));
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; }
    }

    [Fact]
    public void OneDailyAdADayAndANewYearAllowsOneAgain()
    {
        PlayerData p = Player();
        Assert.True(GameManager.canWatchDailyAd());
        GameManager.watchRewardedAd();
        Assert.False(GameManager.canWatchDailyAd());
        // An ad year of last year, or an ad day of yesterday, counts as a new day, so one more ad
        // is allowed.
        p.adYear = DateTime.Now.Year - 1;
        Assert.True(GameManager.canWatchDailyAd());
        p.adYear = DateTime.Now.Year;
        p.adDay = DateTime.Now.DayOfYear - 1;
        Assert.True(GameManager.canWatchDailyAd());
    }

    /// <summary>Shows an ad over a race's loading screen; returns the status reported.</summary>
    static string ShowAd(bool rewarded, ShowResult result)
    {
        Host.Start("L_1");
        // The private showLoading is called through reflection with "ADVERT" so that a loading
        // screen is up while the ad shows.
        typeof(LevelManager).GetMethod("showLoading", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Object.FindObjectOfType<LevelManager>(), new object[] { "ADVERT" });
        string status = null;
        GameManager.StatusUpdateHandler handler = (s, e) => status = e.Status;
        GameManager.OnUpdateStatus += handler;
        Advertisement.SetAnswer(true, result);
        try { GameManager.showAd(rewarded); }
        finally { GameManager.OnUpdateStatus -= handler; Advertisement.SetAnswer(false, ShowResult.Failed); }
        Host.Frames(1);
        // One frame after the ad, no LoadingScreen remains.
        Assert.Null(Object.FindObjectOfType<LoadingScreen>());
        return status;
    }

    [Fact]
    public void AFinishedRewardedAdAddsOneCoinAndTheRaceHidesItsLoadingScreen()
    {
        PlayerData p = Player();
        Assert.Equal("COMPLETED_REWARD", ShowAd(true, ShowResult.Finished));
        Assert.Equal(1, p.numCoins);
    }

    [Fact]
    public void ASkippedOrFailedAdPaysNothing()
    {
        PlayerData p = Player();
        Assert.Equal("SKIP", ShowAd(true, ShowResult.Skipped));
        Assert.Equal("FAILED", ShowAd(true, ShowResult.Failed));
        Assert.Equal(0, p.numCoins);
    }

    /// <summary>Starts a menu, comes back to the app (pending reminders dropped) and leaves it; returns the reminders pending.</summary>
    static string Reminder()
    {
        Host.Start("LevelSelect");
        Host.Run("focus=1");
        Host.Run("focus=0");
        // Each pending reminder becomes its hours and its message, joined by |, so an empty string
        // means none.
        return string.Join("|", NotificationManager.pending.Select(n => n.delay.TotalHours + " " + n.message));
    }

    [Fact]
    public void LeavingTheAppOnTheFirstDaySchedulesOneReminderForTheNextDay()
    {
        Player();
        int before = DateTime.Now.Hour;
        string reminder = Reminder();
        // The delay is 24 hours, 21 after 21:00 and 34 - h before 08:00: h = 23 gives 21 and h = 5
        // gives 29.
        string Expected(int h) => (24 + (h > 21 ? -3 : h < 8 ? 10 - h : 0)) + " How many races can you win today?";
        // Both hours are accepted in case the hour changes while the scene runs.
        Assert.Contains(reminder, new[] { Expected(before), Expected(DateTime.Now.Hour) });
        Host.Run("focus=0");
        // Leaving a second time still leaves a single reminder, and coming back clears it.
        Assert.Single(NotificationManager.pending);
        Host.Run("focus=1");
        Assert.Empty(NotificationManager.pending);

        Player(p => p.highscore = 420);
        Assert.EndsWith(" You scored: 420, can you beat that?", Reminder());
        // Notifications off, a reminder already shown, or a start day of yesterday each leave no
        // reminder.
        Player(p => p.showNotifications = false);
        Assert.Empty(Reminder());
        Player(p => p.notificationShowed = true);
        Assert.Empty(Reminder());
        Player(p => p.startDay = DateTime.Now.AddDays(-1).DayOfYear);
        Assert.Empty(Reminder());
    }
}
