/*
 * Keeps one persistent audio object that loads its music and sound clips from Resources, plays one
 * music track chosen by character id, and plays short effects through a rotating pool of five
 * sources. A music change fades the old track out before fadeIn starts the new clip, and every
 * playback call first checks the mute flags in GameManager.playerData. The same object schedules a
 * local reminder notification when the app loses focus or quits, cancels it when focus returns,
 * and then requests awards through DBHandler.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; other classes reach the manager through this field.
    /// </summary>
    public static AudioManager instance = null;

    public enum SoundFiles
    {
        FINISHED,
        TAP,
        COMBO,
        COIN,
        POWER_JUMP,
        POWER_BOOST,
        POWER_TIME,
        POWER_SHIELD,
        POWER_COMBO,
        POWER_AIRSTRIKE,
        AWARD,
        FIRE,
        FIRE2,
        EXPIRE,
        NO_AMMO

    }

    private AudioClip track1;
    private AudioClip track2;
    private AudioClip track3;
    private AudioClip track4;

    private AudioClip soundFinish;

    private AudioClip soundBossExplode;

    private AudioClip soundCoin;
    private AudioClip soundPowerJump;
    private AudioClip soundPowerBoost;
    private AudioClip soundTap;
    private AudioClip soundFire;
    private AudioClip soundPowerTime;
    private AudioClip soundPowerShield;
    private AudioClip soundPowerCombo;
    private AudioClip soundPowerAirstrike;
    private AudioClip soundExpire;
    private AudioClip soundNoAmmo;
    private AudioClip soundAward;

    /// <summary>
    /// Starts at -1 so the same-id check never skips the first playTrack call, whatever its id.
    /// </summary>
    public int currentTrackID;

    public AudioClip currentTrack;
    public AudioClip currentSound;

    public AudioSource musicSource;
    /// <summary>
    /// Built in Awake from the five inspector fields below; playSound walks it in order, so up to
    /// five effects overlap.
    /// </summary>
    public AudioSource[] soundSources;
    public AudioSource soundSource1;
    public AudioSource soundSource2;
    public AudioSource soundSource3;
    public AudioSource soundSource4;
    public AudioSource soundSource5;

    private int soundSourceID;

    /// <summary>
    /// True until the first unmuted track starts, so that track plays without waiting for a
    /// fade-out.
    /// </summary>
    private bool firstTrack;
    private float musicVolume;

    private int numSynths = 1;

    /// <summary>
    /// A later duplicate, such as one placed in a reloaded scene, destroys itself and returns, so
    /// clips load only once and the first instance keeps playing across scene loads.
    /// </summary>
    void Awake()
    {
        if (AudioManager.instance == null)
        {

            AudioManager.instance = this;

            track1 = (AudioClip)Resources.Load("Music/Track1");
            track2 = (AudioClip)Resources.Load("Music/Track2");
            track3 = (AudioClip)Resources.Load("Music/Track3");
            track4 = (AudioClip)Resources.Load("Music/Track4");

            soundFinish = (AudioClip)Resources.Load("Sound/level_cleared");

            soundTap = (AudioClip)Resources.Load("Sound/tap");
            soundCoin = (AudioClip)Resources.Load("Sound/coin");
            soundPowerJump = (AudioClip)Resources.Load("Sound/power_jump");
            soundPowerBoost = (AudioClip)Resources.Load("Sound/power_boost");
            soundPowerShield = (AudioClip)Resources.Load("Sound/power_shield");
            soundPowerTime = (AudioClip)Resources.Load("Sound/power_time");
            soundPowerCombo = (AudioClip)Resources.Load("Sound/power_combo");
            soundPowerAirstrike = (AudioClip)Resources.Load("Sound/power_airstrike");
            soundExpire = (AudioClip)Resources.Load("Sound/power_expire");
            soundNoAmmo = (AudioClip)Resources.Load("Sound/no_ammo");
            soundAward = (AudioClip)Resources.Load("Sound/award");

            soundFire = (AudioClip)Resources.Load("Sound/fire");

            currentTrackID = -1;

            soundSources = new AudioSource[5];

            soundSources[0] = soundSource1;
            soundSources[1] = soundSource2;
            soundSources[2] = soundSource3;
            soundSources[3] = soundSource4;
            soundSources[4] = soundSource5;

            firstTrack = true;

        }
        else if (AudioManager.instance != this)
        {

            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // When the game data is already set up, the track for the current player character starts
        // at once.
        if(GameManager.inited)
        {
            playTrack(GameManager.playerData.playerCharacter);
        }

    }

    /// <summary>
    /// Ids 1 to 4 pick their own track and any other id falls back to track1, while currentTrackID
    /// keeps the raw id: after playTrack(7) plays track1, playTrack(1) passes the same-id check and
    /// restarts track1.
    /// </summary>
    public void playTrack(int id)
    {

        if(currentTrackID == id)
        {
            return;
        }

        musicVolume = 1.0f;

        currentTrackID = id;

        if (id == 1)
        {
            currentTrack = track1;
        }
        else if (id == 2)
        {
            currentTrack = track2;
        }
        else if (id == 3)
        {
            currentTrack = track3;
        }
        else if (id == 4)
        {
            currentTrack = track4;
        }
        else
        {
            currentTrack = track1;
        }

        // With music muted the choice is still recorded, so a later call with the same id returns
        // early without starting anything.
        if (GameManager.playerData.musicMuted)
        {
            return;
        }

        if (firstTrack)
        {
            fadeIn();
            firstTrack = false;
        }
        else
        {
            // Fades the volume to 0 over 0.5 seconds, then the delayed fadeIn swaps in the new
            // clip once the fade is done.
            iTween.AudioTo(gameObject, 0.0f, 1f, 0.5f);
            LeanTween.delayedCall(0.5f, fadeIn);
        }
        
    }

    /// <summary>
    /// Effects are skipped when sounds are muted. Each branch picks a clip and a volume level; the
    /// clip goes to the next pool source, so a sixth effect while five still play cuts off the
    /// oldest.
    /// </summary>
    public void playSound(SoundFiles id, float pitchValue = 1f, int comboValue = -1)
    {
        if (GameManager.playerData.soundMuted)
        {
            return;
        }

        bool randomPitch = false;

        float volumeAdjust = 1f;

        if (id == SoundFiles.FINISHED)
        {
            currentSound = soundFinish;
        }
        else if (id == SoundFiles.TAP)
        {
            currentSound = soundTap;
            volumeAdjust = 0.8f;
        }
        else if (id == SoundFiles.COIN)
        {
            currentSound = soundCoin;
            volumeAdjust = 0.5f;
        }
        else if (id == SoundFiles.POWER_JUMP)
        {
            currentSound = soundPowerJump;
            volumeAdjust = 0.5f;
        }
        else if (id == SoundFiles.POWER_BOOST)
        {
            currentSound = soundPowerBoost;
            volumeAdjust = 0.6f;
        }
        else if (id == SoundFiles.POWER_SHIELD)
        {
            currentSound = soundPowerShield;
            volumeAdjust = 0.425f;
        }
        else if (id == SoundFiles.POWER_TIME)
        {
            currentSound = soundPowerTime;
            volumeAdjust = 0.425f;
        }
        else if (id == SoundFiles.POWER_COMBO)
        {
            currentSound = soundPowerCombo;
            volumeAdjust = 0.425f;
        }
        else if (id == SoundFiles.POWER_AIRSTRIKE)
        {
            currentSound = soundPowerAirstrike;
            volumeAdjust = 0.85f;
        } else if (id == SoundFiles.AWARD)
        {
            currentSound = soundAward;
            volumeAdjust = 1f;
        }
        else if (id == SoundFiles.FIRE)
        {
            currentSound = soundFire;
            volumeAdjust = 0.66f;
        }
        else if (id == SoundFiles.FIRE2)
        {
            // Uses the same clip as FIRE at a lower volume.
            currentSound = soundFire;
            volumeAdjust = 0.5f;
        }
        else if (id == SoundFiles.EXPIRE)
        {
            currentSound = soundExpire;
            volumeAdjust = 1.0f;
        }
        else if (id == SoundFiles.NO_AMMO)
        {
            currentSound = soundNoAmmo;
            volumeAdjust = 0.75f;
        }

        AudioSource soundControl = soundSources[soundSourceID];

        if (randomPitch)
        {
            soundControl.pitch = UnityEngine.Random.Range(0.95f, 1.1f);
        }
        else
        {
            soundControl.pitch = pitchValue;
        }

        soundControl.volume = volumeAdjust;

        soundControl.clip = currentSound;
        soundControl.Play();

        // Wraps to 0 after the last source: index 4 becomes 5, which equals the length, so it
        // resets to 0.
        soundSourceID++;

        if (soundSourceID == soundSources.Length)
        {
            soundSourceID = 0;
        }

    }

    /// <summary>
    /// Returns without change when no music source is set; otherwise it starts currentTrack and
    /// ramps the volume back up to musicVolume, 1, over 0.5 seconds.
    /// </summary>
    public void fadeIn()
    {

        if (musicSource == null)
        {
            return;
        }

        musicSource.clip = currentTrack;
        musicSource.Play();

        iTween.AudioTo(gameObject, musicVolume, 1f, 0.5f);

    }

    public void playSound(string id)
    {


    }

    /// <summary>
    /// Schedules a single reminder only when game data is set up, notifications are on and not yet
    /// shown, and the stored start day equals today's day of year; CancelAll runs first so earlier
    /// requests don't stack.
    /// </summary>
    public void sendNotification1()
    {

        if (!GameManager.inited)
        {
            return;
        }

        if (GameManager.playerData.showNotifications && !GameManager.playerData.notificationShowed)
        {

            if (GameManager.playerData.startDay == System.DateTime.Now.DayOfYear)
            {

                string shortMessage = string.Empty;

                if (GameManager.playerData.highscore > 0)
                {
                    shortMessage = "You scored: " + GameManager.playerData.highscore + ", can you beat that?";
                }
                else
                {
                    shortMessage = "How many races can you win today?";
                }

                bool useIcon = true;
                int hourOffset = 0;

                // Shifts the 24-hour delay away from late and early hours: at 22:00 the offset is
                // -3, so it fires 21 hours later at 19:00; at 05:00 it is 5, giving 29 hours and
                // 10:00 the next day.
                if (System.DateTime.Now.Hour > 21)
                {
                    hourOffset = -3;
                }
                else if (System.DateTime.Now.Hour < 8)
                {
                    hourOffset = 10 - System.DateTime.Now.Hour;
                }
                NotificationManager.CancelAll();
                NotificationManager.SendWithAppIcon(TimeSpan.FromHours(24 + hourOffset),
                  "Nitro Tunnel",
                   shortMessage,
                   new Color(0, 0.6f, 1),
                  NotificationIcon.Message,
                  useIcon);
            }

        }

    }

    /// <summary>
    /// Regaining focus clears pending reminders and checks awards after 0.2 seconds; losing focus
    /// schedules a reminder.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {

        if (hasFocus)
        {
            LeanTween.delayedCall(0.2f, getAwards);
            NotificationManager.CancelAll();
        }
        else
        {
            sendNotification1();
        }

    }

    void OnApplicationQuit()
    {
        sendNotification1();
    }

    /// <summary>
    /// Asks DBHandler for awards only in the menu, arcade or campaign states, and only when
    /// awardDate differs from today's day of year.
    /// </summary>
    public void getAwards()
    {

        if (GameManager.GAME_STATE == GameManager.GameStates.MENU || GameManager.GAME_STATE == GameManager.GameStates.ARCADE || GameManager.GAME_STATE == GameManager.GameStates.CAMPAIGN)
        {
            if (GameManager.playerData.awardDate != System.DateTime.Now.DayOfYear)
            {
                DBHandler.getAwards();
            }
        }
    }
}
