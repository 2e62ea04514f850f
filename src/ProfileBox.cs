/*
 * Profile settings panel: each button flips one boolean in GameManager.playerData, redraws its
 * checkbox and saves at once, and the name field saves an uppercased name when editing ends. init
 * must run before the panel is used: it hides the UI passed in, loads the current settings into
 * the checkboxes and records the tilt setting. On exit, a changed tilt setting clears
 * tutorialCompleted, the player is sent through DBHandler.updatePlayer, the hidden UI is shown
 * again and the panel destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileBox : MonoBehaviour{
	public Button exitBtn, 
		leaderboardBtn, notificationsBtn, vibrationsBtn, tiltBtn, musicBtn, soundBtn;
	public Checkbox leaderBox, notificationsBox, vibrationBox, tiltBox, musicBox, soundBox;
	public InputField nameField;
	bool defaultControlsTilt = false;
	public bool mouseEnabled = true;
	GameObject hiddenUI;
	bool resetName = true;

    void Awake()
    {
        exitBtn.onClick.AddListener(delegate () {
            exit();
        });
		leaderboardBtn.onClick.AddListener(delegate() {
			toggleLeader();
		});
		notificationsBtn.onClick.AddListener(delegate() {
			toggleNotifications();
		});
		vibrationsBtn.onClick.AddListener(delegate() {
			toggleVibrations();
		});
		tiltBtn.onClick.AddListener(delegate() {
			toggleTilt();
		});
		musicBtn.onClick.AddListener(delegate() {
			toggleMusic();
		});
		soundBtn.onClick.AddListener(delegate() {
			toggleSound();
		});
    }

	void toggleTilt(){
		bool newValue = !GameManager.playerData.tiltControls;
		GameManager.playerData.tiltControls = newValue;
		tiltBox.init(newValue);
		GameManager.Save();
	}

	void toggleMusic(){
		bool newValue = !GameManager.playerData.musicMuted;
		GameManager.playerData.musicMuted = newValue;
		// The checkbox shows "music on", so it gets the inverse of musicMuted; the sound checkbox
		// works the same way.
		musicBox.init(!newValue);
		GameManager.Save();

		if(newValue)
			AudioManager.instance.musicSource.Stop();
		else
			AudioManager.instance.fadeIn();
	}

	void toggleSound(){
		bool newValue = !GameManager.playerData.soundMuted;
		GameManager.playerData.soundMuted = newValue;
		soundBox.init(!newValue);
		GameManager.Save();
	}

	void toggleLeader(){
		bool newValue = !GameManager.playerData.publicResults;
		GameManager.playerData.publicResults = newValue;
		leaderBox.init(newValue);
		GameManager.Save();
	}

	void toggleNotifications(){
		bool newValue = !GameManager.playerData.showNotifications;
		GameManager.playerData.showNotifications = newValue;
		notificationsBox.init(newValue);
		GameManager.Save();
	}

	void toggleVibrations(){
		bool newValue = !GameManager.playerData.vibrate;
		GameManager.playerData.vibrate = newValue;
		vibrationBox.init(newValue);
		GameManager.Save();
	}

	void Update(){
		// The first focus after init or a save clears the field once so typing starts empty;
		// resetName keeps this from repeating every frame.
		if(nameField.isFocused && resetName){
			nameField.text = string.Empty;
			resetName = false;
		}
	}

	public void focusName(){
		nameField.text = string.Empty;
	}

	public void saveName(){
		string newName = nameField.text.ToUpper();
		// An empty entry keeps the old name, and the field is refilled with the stored name either
		// way.
		if(newName.Length > 0)
			GameManager.playerData.playerName = newName;
		nameField.text = GameManager.playerData.playerName;
		GameManager.Save();
		resetName = true;
	}

	public void init(GameObject _hiddenUI){
		hiddenUI = _hiddenUI;
		hiddenUI.SetActive(false);
		nameField.text = GameManager.playerData.playerName.ToUpper();
		// saveName reads nameField directly rather than the string passed to this listener.
		nameField.onEndEdit.AddListener(delegate (string str) {
            saveName();
        });
		notificationsBox.init(GameManager.playerData.showNotifications);
		leaderBox.init(GameManager.playerData.publicResults);
		vibrationBox.init(GameManager.playerData.vibrate);
		tiltBox.init(GameManager.playerData.tiltControls);
		musicBox.init(!GameManager.playerData.musicMuted);
		soundBox.init(!GameManager.playerData.soundMuted);

		// Snapshot compared in exit to tell whether tilt was toggled during this visit.
		defaultControlsTilt = GameManager.playerData.tiltControls;
	}

	void exit(){
		//reset tilt if changed
		if(defaultControlsTilt != GameManager.playerData.tiltControls){
			GameManager.playerData.tutorialCompleted = false;
			GameManager.Save();
		}

        //upload changes to leaderboard
        DBHandler.updatePlayer();

		hiddenUI.SetActive(true);
		// Destroy is deferred to the end of the frame, so the code after it still runs.
		Destroy(gameObject);

		if(AudioManager.instance != null)
			AudioManager.instance.playSound(AudioManager.SoundFiles.TAP);
	}
}
